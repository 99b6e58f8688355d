using System;

namespace GameProcess
{
    /// <summary>
    /// 游戏部分: one part of the app, entered and quit by the parts manager.
    /// </summary>
    public abstract class BaseGamePart
    {
        public abstract string Key { get; }

        public abstract void Enter(object data);

        public virtual void Quit(Action finishCb)
        {
            if (finishCb != null)
            {
                finishCb();
            }
        }
    }
}
