// The weighted sum of fifteen taps along one direction; KLE sets the weights and offsets.
sampler TextureSampler : register(s0);
float SampleWeights[15];
float2 SampleOffsets[15];

float4 BlurPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 sum = 0;
    for (int i = 0; i < 15; i++)
    {
        sum += tex2D(TextureSampler, texCoord + SampleOffsets[i]) * SampleWeights[i];
    }
    return sum;
}

technique GaussianBlur
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 BlurPS();
    }
}
