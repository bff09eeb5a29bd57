// A wave distortion: strengthX and strengthY set the waves' frequency along each axis, and
// activateX and activateY (0 or 1) turn each axis on.
sampler TextureSampler : register(s0);
float strengthX;
float strengthY;
float activateX;
float activateY;

float4 WavePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 wave = float2(activateX * sin(texCoord.y * 30 * strengthX), activateY * sin(texCoord.x * 30 * strengthY));
    return tex2D(TextureSampler, texCoord + wave * 0.005);
}

technique Shader
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 WavePS();
    }
}
