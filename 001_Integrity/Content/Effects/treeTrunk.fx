// Tree trunks: a bark colour lit by one directional light plus ambient, dimmed a little with
// distance in the light's view, fading into the fog.
#if OPENGL
#define VS_SHADERMODEL vs_3_0
#define PS_SHADERMODEL ps_3_0
#else
#define VS_SHADERMODEL vs_4_0_level_9_1
#define PS_SHADERMODEL ps_4_0_level_9_1
#endif

float4x4 World;
float4x4 View;
float4x4 Projection;
float4x4 LightView;
float4x4 LightProjection;
float3 LightDirection;
float3 LightColor;
float3 AmbientColor;
float3 EyePosition;
float FogStart;
float FogEnd;
float4 FogColor;

struct VertexOut
{
    float4 Position : POSITION0;
    float3 Light : TEXCOORD0;
    float Fog : TEXCOORD1;
};

VertexOut DrawBasicVS(float4 position : POSITION0, float3 normal : NORMAL0)
{
    VertexOut output;
    float4 world = mul(position, World);
    output.Position = mul(mul(world, View), Projection);
    float4 lightSpace = mul(mul(world, LightView), LightProjection);
    float3 n = normalize(mul(normal, (float3x3)World));
    output.Light = AmbientColor + LightColor * saturate(dot(n, -LightDirection)) * saturate(1.5 - abs(lightSpace.w) * 0.001);
    output.Fog = saturate((distance(world.xyz, EyePosition) - FogStart) / (FogEnd - FogStart));
    return output;
}

float4 DrawBasicPS(VertexOut input) : COLOR0
{
    float3 color = float3(0.4, 0.3, 0.2) * input.Light;
    return float4(lerp(color, FogColor.rgb, input.Fog), 1);
}

technique DrawBasic
{
    pass P0
    {
        VertexShader = compile VS_SHADERMODEL DrawBasicVS();
        PixelShader = compile PS_SHADERMODEL DrawBasicPS();
    }
};
