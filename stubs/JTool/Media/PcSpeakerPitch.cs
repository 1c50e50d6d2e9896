// 作者未公开的 JTool 库的替身：PC 喇叭的音高
namespace JTool.Media;

/// <summary>
/// 音高，值为 MIDI 音符编号（A4 = 69），E#、B# 与上方的 F、C 同音
/// </summary>
public enum PcSpeakerPitch
{
    Pause = 0,
    C0 = 12, C0Sharp, D0, D0Sharp, E0, F0, F0Sharp, G0, G0Sharp, A0, A0Sharp, B0, E0Sharp = F0, B0Sharp = B0 + 1,
    C1 = 24, C1Sharp, D1, D1Sharp, E1, F1, F1Sharp, G1, G1Sharp, A1, A1Sharp, B1, E1Sharp = F1, B1Sharp = B1 + 1,
    C2 = 36, C2Sharp, D2, D2Sharp, E2, F2, F2Sharp, G2, G2Sharp, A2, A2Sharp, B2, E2Sharp = F2, B2Sharp = B2 + 1,
    C3 = 48, C3Sharp, D3, D3Sharp, E3, F3, F3Sharp, G3, G3Sharp, A3, A3Sharp, B3, E3Sharp = F3, B3Sharp = B3 + 1,
    C4 = 60, C4Sharp, D4, D4Sharp, E4, F4, F4Sharp, G4, G4Sharp, A4, A4Sharp, B4, E4Sharp = F4, B4Sharp = B4 + 1,
    C5 = 72, C5Sharp, D5, D5Sharp, E5, F5, F5Sharp, G5, G5Sharp, A5, A5Sharp, B5, E5Sharp = F5, B5Sharp = B5 + 1,
    C6 = 84, C6Sharp, D6, D6Sharp, E6, F6, F6Sharp, G6, G6Sharp, A6, A6Sharp, B6, E6Sharp = F6, B6Sharp = B6 + 1,
    C7 = 96, C7Sharp, D7, D7Sharp, E7, F7, F7Sharp, G7, G7Sharp, A7, A7Sharp, B7, E7Sharp = F7, B7Sharp = B7 + 1
}
