// A sine wave moving over the frame: height is its amplitude, sinus its phase, weight its width
// and power its falloff. The frame is desaturated by desaturate and the wave tinted by colorred,
// colorgreen and colorblue.
sampler TextureSampler : register(s0);
float height;
float sinus;
float weight;
float power;
float colorred;
float colorgreen;
float colorblue;
float desaturate;

float4 SinePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord);
    float grey = dot(color.rgb, float3(0.3, 0.59, 0.11));
    float curve = 0.5 + 0.5 * height * sin((texCoord.x * 2 + sinus) * 6.2832);
    float band = pow(saturate(1 - abs(texCoord.y - curve) / weight), power);
    color.rgb = lerp(color.rgb, grey, desaturate) + band * float3(colorred, colorgreen, colorblue);
    return color;
}

technique Sine
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 SinePS();
    }
}
