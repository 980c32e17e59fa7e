/*
 * Pairs a named color with a Pen and a SolidBrush made from it, so drawing code can use the pen or
 * brush directly. The constructor creates both drawing objects from the given color. After that,
 * the four properties are plain fields that can be reassigned independently.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Drawing;

namespace tormetro_world_cup_hash_fixer
{
    public class ThemeColor
    {
        private string _Name;
        private Color _Value;
        private Pen _Pen;
        private Brush _Brush;

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Name = value;
            }
        }

        public Color Value
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning a new color here doesn't rebuild Pen or Brush; they keep the
                // constructor's color until they are set separately.
                _Value = value;
            }
        }

        public Pen Pen
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Pen;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Pen = value;
            }
        }

        public Brush Brush
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Brush;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Brush = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ThemeColor(string name, Color value) : base()
        {
            _Name = name;
            _Value = value;
            // The Pen uses the default width of 1, and the brush is a solid fill in the same
            // color.
            _Pen = new Pen(value);
            _Brush = new SolidBrush(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DecodeBase64(string str)
        {
            // Throws FormatException on malformed input, and decoded bytes above 0x7F become '?'.
            return System.Text.Encoding.ASCII.GetString(System.Convert.FromBase64String(str));
        }


    }
}
