using System;
using Microsoft.Xna.Framework.Input;
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Input
{
    /// <summary>
    /// Delegate for changing an input value
    /// </summary>
    public delegate void InputChange(ref Vector2 newValue);
}
