/*
 * Holds input mappings, audio volumes and a few option bytes, and serializes them to and from a
 * 32-byte save block. When GameMain.isXboxOne is set, the property getters force the input guide
 * off and the touch buttons on. SetLoadFile pushes loaded volumes to SoundManager and falls back
 * to defaults if the block cannot be read.
 */
using System.Runtime.InteropServices;

public class CommonWork {
private const int joySize = 12;
private const int keySize = 12;
private const int mouseSize = 2;
private byte _input_guide_ = (byte) 0;
public byte _window_state = (byte) 0;
private byte _touch_button_ = (byte) 0;
public byte _bgm;
public byte _se;
public byte _save_idx;
public bool PS4BtnRev;
/// <summary>
/// Matches the save block: 12 + 12 + 2 mapping bytes plus 6 option bytes.
/// </summary>
public static int Size = 32;
public byte[] _joy = new byte[12];
public byte[] _key = new byte[12];
public byte[] _mouse = new byte[2];

[DllImport("GetParam", EntryPoint = "get_system_service_param")]
private static extern int get_system_service_param(int param, out int value);

public byte _input_guide {
get {
if (GameMain.isXboxOne)
return (byte) 0;
else
return this._input_guide_;
}
set {
this._input_guide_ = value;
}
}

public byte _touch_button {
get {
if (GameMain.isXboxOne)
return (byte) 1;
else
return this._touch_button_;
}
set {
this._touch_button_ = value;
}
}

public CommonWork() {
this.Init();
}

/// <summary>
/// The setters write the backing fields even on Xbox One, where the getters override them.
/// </summary>
public void Init() {
this.KeyConfigInit();
this._input_guide = (byte) 0;
this._window_state = (byte) 0;
this._touch_button = (byte) 1;
// Volumes are percentages, so 100 maps to 1.0 when applied.
this._bgm = (byte) 100;
this._se = (byte) 100;
this._save_idx = (byte) 0;
}

public void KeyConfigInit() {
this._joy[0] = (byte) 0;
this._joy[1] = (byte) 1;
this._joy[2] = (byte) 2;
this._joy[3] = (byte) 3;
{
// Entries 4 and 5 are swapped; the rest of the joystick mapping is the identity.
this._joy[4] = (byte) 5;
this._joy[5] = (byte) 4;
}
this._joy[6] = (byte) 6;
this._joy[7] = (byte) 7;
this._joy[8] = (byte) 8;
this._joy[9] = (byte) 9;
this._joy[10] = (byte) 10;
this._joy[11] = (byte) 11;
this._key[0] = (byte) 22;
this._key[1] = (byte) 18;
this._key[2] = (byte) 0;
this._key[3] = (byte) 3;
this._key[4] = (byte) 23;
this._key[5] = (byte) 39;
this._key[6] = (byte) 2;
this._key[7] = (byte) 21;
this._key[8] = (byte) 4;
this._key[9] = (byte) 16;
this._key[10] = (byte) 41;
this._key[11] = (byte) 70;
this._mouse[0] = (byte) 0;
this._mouse[1] = (byte) 1;
}

/// <summary>
/// The layout is joy, key and mouse, then the six option bytes at offsets 26 to 31. Values are read
/// through the getters, so an Xbox One save holds 0 for the guide byte and 1 for the touch byte.
/// </summary>
public byte[] GetSaveFile() {
byte[] numArray1 = new byte[this._joy.Length + this._key.Length + this._mouse.Length + 6];
int index1 = 0;
byte[][] numArray2 = new byte[3][] {
this._joy,
this._key,
this._mouse
};
for (int index2 = 0; index2 < numArray2.Length; ++index2) {
for (int index3 = 0; index3 < numArray2[index2].Length; ++index3) {
numArray1[index1] = numArray2[index2][index3];
++index1;
}
}
numArray1[index1] = this._input_guide;
int num1;
// The offset advances first and the write follows, which gives consecutive offsets.
index1 = (num1 = index1 + 1);
numArray1[num1] = this._window_state;
int num2;
index1 = (num2 = index1 + 1);
numArray1[num2] = this._touch_button;
int num3;
index1 = (num3 = index1 + 1);
numArray1[num3] = this._bgm;
int num4;
index1 = (num4 = index1 + 1);
numArray1[num4] = this._se;
int num5;
index1 = (num5 = index1 + 1);
numArray1[num5] = this._save_idx;
return numArray1;
}

/// <summary>
/// Reads the same layout as GetSaveFile. Any exception, such as a block shorter than 32 bytes,
/// resets the mappings and options through Init, but the volumes are then not pushed to
/// SoundManager.
/// </summary>
public void SetLoadFile(byte[] work) {
try {
int index1 = 0;
byte[][] numArray = new byte[3][] {
this._joy,
this._key,
this._mouse
};
for (int index2 = 0; index2 < numArray.Length; ++index2) {
for (int index3 = 0; index3 < numArray[index2].Length; ++index3) {
numArray[index2][index3] = work[index1];
++index1;
}
}
this._input_guide = work[index1];
int num1;
index1 = (num1 = index1 + 1);
this._window_state = work[num1];
int num2;
index1 = (num2 = index1 + 1);
this._touch_button = work[num2];
if (GameMain.isXboxOne)
this._touch_button = (byte) 1;
int num3;
index1 = (num3 = index1 + 1);
this._bgm = work[num3];
int num4;
index1 = (num4 = index1 + 1);
this._se = work[num4];
int num5;
index1 = (num5 = index1 + 1);
this._save_idx = work[num5];
KeyConfig.InitKeyBoardConfig();
// A stored 80 becomes volume 0.8.
SoundManager.SetVolumeBGM((float) this._bgm * 0.01f);
SoundManager.SetVolumeSE((float) this._se * 0.01f);
}
catch {
this.Init();
KeyConfig.InitKeyBoardConfig();
}
}
}
