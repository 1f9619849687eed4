/*
 * Abstract factory for screens: CreateScreen calls the subclass's ConstructScreen, and IsDialogBox
 * decides how FadeBehavior switches to the screen.
 */
namespace Integrity.Screen
{
    using System;

    public abstract class ScreenFactory
    {
        public Boolean IsDialogBox;

        protected abstract Screen ConstructScreen();

        public Screen CreateScreen()
        {
            return this.ConstructScreen();
        }
    }
}
