// Diffuse plus ambient lighting, computed per vertex, for the sphere.
float4x4 world;
float4x4 view;
float4x4 projection;
float4 lightColor;
float4 ambientColor;
float3 lightDirection;

struct VertexOutput
{
    float4 Position : POSITION0;
    float4 Color : COLOR0;
};

VertexOutput LitVS(float4 position : POSITION0, float3 normal : NORMAL0)
{
    VertexOutput output;
    output.Position = mul(mul(mul(position, world), view), projection);
    float3 worldNormal = normalize(mul(normal, (float3x3)world));
    output.Color = ambientColor + lightColor * saturate(dot(worldNormal, -lightDirection));
    return output;
}

float4 LitPS(float4 color : COLOR0) : COLOR0
{
    return color;
}

technique VertexLighting
{
    pass Pass1
    {
        VertexShader = compile vs_2_0 LitVS();
        PixelShader = compile ps_2_0 LitPS();
    }
}
