// Terrain: four ground textures blended by the vertex weights (sand, grass, rock, snow), lit by
// one directional light plus ambient, fading into the fog with distance from the eye.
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
float3 LightDirection;
float3 LightColor;
float3 AmbientColor;
float3 EyePosition;
float FogStart;
float FogEnd;
float4 FogColor;

texture sandMap;
texture grassMap;
texture rockMap;
texture snowMap;
sampler SandSampler = sampler_state { Texture = <sandMap>; AddressU = Wrap; AddressV = Wrap; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };
sampler GrassSampler = sampler_state { Texture = <grassMap>; AddressU = Wrap; AddressV = Wrap; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };
sampler RockSampler = sampler_state { Texture = <rockMap>; AddressU = Wrap; AddressV = Wrap; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };
sampler SnowSampler = sampler_state { Texture = <snowMap>; AddressU = Wrap; AddressV = Wrap; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };

struct VertexIn
{
    float4 Position : POSITION0;
    float3 Normal : NORMAL0;
    float4 TexCoord : TEXCOORD0;
    float4 Weights : TEXCOORD1;
};

struct VertexOut
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float4 Weights : TEXCOORD1;
    float3 Light : TEXCOORD2;
    float Fog : TEXCOORD3;
};

VertexOut DrawBasicVS(VertexIn input)
{
    VertexOut output;
    float4 world = mul(input.Position, World);
    output.Position = mul(mul(world, View), Projection);
    output.TexCoord = input.TexCoord.xy;
    output.Weights = input.Weights;
    float3 normal = normalize(mul(input.Normal, (float3x3)World));
    output.Light = AmbientColor + LightColor * saturate(dot(normal, -LightDirection));
    output.Fog = saturate((distance(world.xyz, EyePosition) - FogStart) / (FogEnd - FogStart));
    return output;
}

float4 DrawBasicPS(VertexOut input) : COLOR0
{
    float4 ground = tex2D(SandSampler, input.TexCoord) * input.Weights.x
                  + tex2D(GrassSampler, input.TexCoord) * input.Weights.y
                  + tex2D(RockSampler, input.TexCoord) * input.Weights.z
                  + tex2D(SnowSampler, input.TexCoord) * input.Weights.w;
    float3 lit = ground.rgb * input.Light;
    return float4(lerp(lit, FogColor.rgb, input.Fog), 1);
}

technique DrawBasic
{
    pass P0
    {
        VertexShader = compile VS_SHADERMODEL DrawBasicVS();
        PixelShader = compile PS_SHADERMODEL DrawBasicPS();
    }
};
