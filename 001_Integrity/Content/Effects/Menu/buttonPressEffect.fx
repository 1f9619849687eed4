// Menu button press: the sprite tinted by Color, with a bright band from the highlight texture
// (sampler 1) swept across it as ParameterV2_1.x goes from -1 to 1.
#if OPENGL
#define PS_SHADERMODEL ps_3_0
#else
#define PS_SHADERMODEL ps_4_0_level_9_1
#endif

sampler2D SpriteSampler : register(s0);
sampler2D HighlightSampler : register(s1);

float2 ParameterV2_1;
float4 Color;

float4 MainPS(float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 sprite = tex2D(SpriteSampler, texCoord) * Color;
    float band = saturate(1 - abs(texCoord.x - (ParameterV2_1.x * 0.5 + 0.5)) * 4);
    float4 highlight = tex2D(HighlightSampler, texCoord) * band * sprite.a;
    return float4(sprite.rgb + highlight.rgb * 0.5, sprite.a);
}

technique ButtonPress
{
    pass P0
    {
        PixelShader = compile PS_SHADERMODEL MainPS();
    }
};
