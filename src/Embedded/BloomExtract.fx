// Keeps what is brighter than BloomThreshold, rescaled to the full range.
sampler TextureSampler : register(s0);
float BloomThreshold;

float4 ExtractPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, texCoord);
    return saturate((color - BloomThreshold) / (1 - BloomThreshold));
}

technique BloomExtract
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 ExtractPS();
    }
}
