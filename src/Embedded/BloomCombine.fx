// The blurred bloom (s0) over the unbloomed frame (s1), each saturated and scaled.
sampler BloomSampler : register(s0);
sampler SceneSampler : register(s1);
float BloomIntensity;
float BaseIntensity;
float BloomSaturation;
float BaseSaturation;

float4 WithSaturation(float4 color, float saturation)
{
    float grey = dot(color.rgb, float3(0.3, 0.59, 0.11));
    return lerp(grey, color, saturation);
}

float4 CombinePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 bloom = WithSaturation(tex2D(BloomSampler, texCoord), BloomSaturation) * BloomIntensity;
    float4 scene = WithSaturation(tex2D(SceneSampler, texCoord), BaseSaturation) * BaseIntensity;
    return scene * (1 - saturate(bloom)) + bloom;
}

technique BloomCombine
{
    pass Pass1
    {
        PixelShader = compile ps_2_0 CombinePS();
    }
}
