#!/usr/bin/env python3
"""Writes placeholder XACT files (global settings .xgs, wave bank .xwb, sound bank .xsb) in the
layout MonoGame's AudioEngine, WaveBank and SoundBank read: every cue plays one short silent
16-bit mono PCM wave. No tool here builds XACT projects; run this after changing a cue list:
    python3 tools/xactgen.py
"""
import os
import struct

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
RATE = 22050
CATEGORIES = ["Global", "Default", "Music", "Effects", "Voice"]
# Cue variables (not global): what Cue.SetVariable and Cue.Apply3D look up.
VARIABLES = [("Pitch", -12.0, 12.0), ("Distance", 0.0, 3.4e38), ("OrientationAngle", 0.0, 180.0)]


def write_xgs(path):
    header = 77
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, 0xB4, 0x2) for _ in CATEGORIES)
    # flags: 0x1 public, 0x4 per cue (not global)
    vars_ = b"".join(struct.pack("<Bfff", 0x5, 0.0, lo, hi) for _, lo, hi in VARIABLES)
    cat_names = b"".join(c.encode() + b"\0" for c in CATEGORIES)
    var_names = b"".join(v[0].encode() + b"\0" for v in VARIABLES)
    cats_off = header
    vars_off = cats_off + len(cats)
    cat_names_off = vars_off + len(vars_)
    var_names_off = cat_names_off + len(cat_names)
    head = struct.pack("<IHHHIIB", 0x46534758, 0, 42, 0, 0, 0, 3)
    head += struct.pack("<HHHHHHH", len(CATEGORIES), len(VARIABLES), 0, 0, 0, 0, 0)
    head += struct.pack("<11I", cats_off, vars_off, 0, 0, 0, 0, cat_names_off, var_names_off, 0, 0, 0)
    assert len(head) == header
    with open(path, "wb") as f:
        f.write(head + cats + vars_ + cat_names + var_names)


def write_xwb(path, bank_name, waves):
    """waves: list of lengths in seconds; each entry is silence of that length."""
    fmt = (0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)) - (1 << 32)  # PCM, mono, 16-bit
    data = b""
    meta = b""
    for seconds in waves:
        pcm = b"\0\0" * int(RATE * seconds)
        meta += struct.pack("<iiiiii", 0, fmt, len(data), len(pcm), 0, 0)
        data += pcm
    header = 52
    bank = struct.pack("<ii64siii", 0, len(waves), bank_name.encode(), 24, 0, 4)
    bank_off = header
    meta_off = bank_off + len(bank)
    data_off = meta_off + len(meta)
    segments = [(bank_off, len(bank)), (meta_off, len(meta)), (0, 0), (0, 0), (data_off, len(data))]
    head = b"WBND" + struct.pack("<ii", 46, 44) + b"".join(struct.pack("<ii", o, n) for o, n in segments)
    assert len(head) == header
    with open(path, "wb") as f:
        f.write(head + bank + meta + data)


def write_xsb(path, wave_bank_name, cues):
    """cues: list of (cue name, category name); cue i plays wave i of the wave bank."""
    header = 74
    names = b"".join(c.encode() + b"\0" for c, _ in cues)
    wave_bank_names_off = header
    names_off = wave_bank_names_off + 64
    cues_off = names_off + len(names)
    sounds_off = cues_off + 5 * len(cues)
    simple = b"".join(struct.pack("<BI", 0, sounds_off + 12 * i) for i in range(len(cues)))
    sounds = b"".join(struct.pack("<BHBhBHHB", 0, CATEGORIES.index(cat), 0xB4, 0, 0, 0, i, 0)
                      for i, (_, cat) in enumerate(cues))
    head = struct.pack("<IHHHIIB", 0x4B424453, 0, 43, 0, 0, 0, 1)
    head += struct.pack("<HHHHBHHH", len(cues), 0, 0, len(cues), 1, len(cues), len(names), 0)
    head += struct.pack("<10I", cues_off, 0, names_off, 0, 0, 0, wave_bank_names_off, 0, 0, sounds_off)
    assert len(head) == header
    with open(path, "wb") as f:
        f.write(head + struct.pack("64s", wave_bank_name.encode()) + names + simple + sounds)


def write_set(folder, xgs, xwb, wave_bank_name, xsb, cues, seconds):
    os.makedirs(folder, exist_ok=True)
    if xgs:
        write_xgs(os.path.join(folder, xgs))
    write_xwb(os.path.join(folder, xwb), wave_bank_name, [seconds] * len(cues))
    write_xsb(os.path.join(folder, xsb), wave_bank_name, cues)


def speech_phones():
    """The phone set of the speech library's letter-to-sound rules and dictionary."""
    data = os.path.join(ROOT, "002_IntegritySpeech", "IntegritySpeechContent")
    phones = set()
    for line in open(os.path.join(data, "cmulex_lts.txt")):
        parts = line.split()
        if parts and parts[0] == "PHONE" and parts[1] != "epsilon":
            phones.update(parts[1].split("-"))
    for line in open(os.path.join(data, "cmudict.txt")):
        phones.update(line.split()[1:])
    return sorted(phones)


if __name__ == "__main__":
    # The game's sounds: the "Foundation" sound bank (ScreenManager.FoundationSoundBankName).
    effects = ["MenuMove", "Select", "Back", "Dialog", "EffectExample", "Motor_Loop"]
    write_set(os.path.join(ROOT, "001_Integrity", "Content", "Audio"), "Integrity.xgs", "Integrity.xwb",
              "Integrity", "Foundation.xsb",
              [(c, "Effects") for c in effects] + [("VoiceExample", "Voice")], 0.1)

    # The speech library's banks: a cue per phoneme, and diphone cues ("a-b", "pau" for silence)
    # for the dictionary's "hello" only, so other words fall back to phonemes.
    speech = os.path.join(ROOT, "002_IntegritySpeech", "Content", "Win")
    write_set(speech, "voicetest.xgs", "MV1 Phonemes Wave Bank.xwb", "MV1 Phonemes",
              "MV1 Phonemes Sound Bank.xsb", [(p, "Voice") for p in speech_phones()], 0.05)
    hello = ["pau", "hh", "ah", "l", "ow", "pau"]
    write_set(speech, None, "MV1 Diphones Wave Bank.xwb", "MV1 Diphones", "MV1 Diphones Sound Bank.xsb",
              [(a + "-" + b, "Voice") for a, b in zip(hello, hello[1:])], 0.05)
