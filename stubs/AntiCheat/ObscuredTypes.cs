// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): the obscured values. The
// real ones hide the value in memory; here each one plainly holds it and behaves as it: implicit
// conversions both ways (so arithmetic and comparisons are the value's own), ++/--, ToString.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This stub never reports tampering, unlike the package, whose cheating detector can fire when
    /// an obscured value is changed in memory.
    /// </summary>
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return v.value + 1; }
        public static ObscuredInt operator --(ObscuredInt v) { return v.value - 1; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredLong
    {
        readonly long value;
        ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.value; }
        public static ObscuredLong operator ++(ObscuredLong v) { return v.value + 1; }
        public static ObscuredLong operator --(ObscuredLong v) { return v.value - 1; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredFloat
    {
        readonly float value;
        ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.value; }
        public static ObscuredFloat operator ++(ObscuredFloat v) { return v.value + 1; }
        public static ObscuredFloat operator --(ObscuredFloat v) { return v.value - 1; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredDouble
    {
        readonly double value;
        ObscuredDouble(double value) { this.value = value; }
        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.value; }
        public static ObscuredDouble operator ++(ObscuredDouble v) { return v.value + 1; }
        public static ObscuredDouble operator --(ObscuredDouble v) { return v.value - 1; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredBool
    {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    /// <summary>A class, as in the package: a null string stays null.</summary>
    public sealed class ObscuredString
    {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.value; }
        public override string ToString() { return value; }
        public override bool Equals(object obj) { return obj is ObscuredString o && o.value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }
}
