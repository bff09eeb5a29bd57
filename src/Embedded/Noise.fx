// Noise over the frame: realStrength is its amount, strength its phase.
sampler TextureSampler : register(s0);
float strength;
float realStrength;

float4 NoisePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float noise = frac(sin(dot(texCoord + strength, float2(12.9898, 78.233))) * 43758.5453);
    float4 color = tex2D(TextureSampler, texCoord);
    color.rgb += (noise - 0.5) * realStrength;
    return color;
}

technique Noise
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 NoisePS();
    }
}
