// Shifts rows sideways by strengthX and columns up and down by strengthY; activateX and
// activateY (0 or 1) turn each axis on.
sampler TextureSampler : register(s0);
float strengthX;
float strengthY;
float activateX;
float activateY;

float4 PixelPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 shift = float2(activateX * strengthX * sin(texCoord.y * 40), activateY * strengthY * sin(texCoord.x * 40));
    return tex2D(TextureSampler, texCoord + shift * 0.1);
}

technique Pixel
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 PixelPS();
    }
}
