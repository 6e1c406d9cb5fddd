// Small working replacement for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt keeps its
// value XOR-ed with a random key in memory; ObscuredPrefs keeps its values obscured in PlayerPrefs.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly int cryptoKey = new System.Random().Next(1, int.MaxValue);
        int hidden;
        bool set;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt { hidden = value ^ cryptoKey, set = true };
        public static implicit operator int(ObscuredInt value) => value.set ? value.hidden ^ cryptoKey : 0;
        public static ObscuredInt operator ++(ObscuredInt value) => (int)value + 1;
        public override string ToString() => ((int)this).ToString();
    }

    public static class ObscuredPrefs
    {
        const int Key = 0x5A3C96E1;

        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static int GetInt(string key) => BitConverter.ToInt32(Convert.FromBase64String(PlayerPrefs.GetString(key))) ^ Key;
        public static void SetInt(string key, int value) => PlayerPrefs.SetString(key, Convert.ToBase64String(BitConverter.GetBytes(value ^ Key)));
        public static void SetBool(string key, bool value) => SetInt(key, value ? 1 : 0);
    }
}
