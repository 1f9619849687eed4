// Textured models (stones): the texture lit by one directional light plus ambient, dimmed a little
// with distance in the light's view, fading into the fog with distance from the eye.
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
float3 LightDirection;
float3 LightColor;
float3 AmbientColor;
float3 EyePosition;
float FogStart;
float FogEnd;
float4 FogColor;

texture Texture;
sampler TextureSampler = sampler_state { Texture = <Texture>; AddressU = Wrap; AddressV = Wrap; MinFilter = Linear; MagFilter = Linear; };

struct VertexIn
{
    float4 Position : POSITION0;
    float3 Normal : NORMAL0;
    float2 TexCoord : TEXCOORD0;
};

struct VertexOut
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float3 Light : TEXCOORD1;
    float Fog : TEXCOORD2;
};

VertexOut DrawBasicVS(VertexIn input)
{
    VertexOut output;
    float4 world = mul(input.Position, World);
    output.Position = mul(mul(world, View), Projection);
    output.TexCoord = input.TexCoord;
    float3 normal = normalize(mul(input.Normal, (float3x3)World));
    float lightDistance = length(mul(world, LightView).xyz);
    output.Light = AmbientColor + LightColor * saturate(dot(normal, -LightDirection)) * saturate(1.5 - lightDistance * 0.001);
    output.Fog = saturate((distance(world.xyz, EyePosition) - FogStart) / (FogEnd - FogStart));
    return output;
}

float4 DrawBasicPS(VertexOut input) : COLOR0
{
    float4 color = tex2D(TextureSampler, input.TexCoord);
    return float4(lerp(color.rgb * input.Light, FogColor.rgb, input.Fog), 1);
}

technique DrawBasic
{
    pass P0
    {
        VertexShader = compile VS_SHADERMODEL DrawBasicVS();
        PixelShader = compile PS_SHADERMODEL DrawBasicPS();
    }
};
