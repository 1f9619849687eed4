// Sky dome: the horizon colour low on the sphere blending into the sky colour overhead; the
// saturation pulls the colours toward grey.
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
float4 Color;
float4 HorizonColor;
float Saturation;

struct VertexOut
{
    float4 Position : POSITION0;
    float Height : TEXCOORD0;
};

VertexOut DrawBasicVS(float4 position : POSITION0)
{
    VertexOut output;
    output.Position = mul(mul(mul(position, World), View), Projection);
    output.Height = position.y;
    return output;
}

float4 DrawBasicPS(VertexOut input) : COLOR0
{
    float3 sky = lerp(HorizonColor.rgb, Color.rgb, saturate(input.Height * 0.2));
    float grey = dot(sky, float3(0.3, 0.59, 0.11));
    return float4(lerp(float3(grey, grey, grey), sky, saturate(Saturation * 2)), 1);
}

technique DrawBasic
{
    pass P0
    {
        VertexShader = compile VS_SHADERMODEL DrawBasicVS();
        PixelShader = compile PS_SHADERMODEL DrawBasicPS();
    }
};
