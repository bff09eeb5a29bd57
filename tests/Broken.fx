// Draw.fx with the word technique misspelt: it does not compile.
sampler TextureSampler : register(s0);

float4 DrawPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    return tex2D(TextureSampler, texCoord);
}

technqiue Draw
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 DrawPS();
    }
}
