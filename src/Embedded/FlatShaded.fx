// The vertices as they are, in one flat colour.
float4 FlatVS(float4 position : POSITION0) : POSITION0
{
    return position;
}

float4 FlatPS() : COLOR0
{
    return float4(1, 1, 1, 1);
}

technique FlatShaded
{
    pass Pass1
    {
        VertexShader = compile vs_2_0 FlatVS();
        PixelShader = compile ps_2_0 FlatPS();
    }
}
