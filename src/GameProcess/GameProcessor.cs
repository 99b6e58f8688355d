using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameProcess
{
    /// <summary>
    /// 游戏流程: holds the parts manager and the mark of an earlier network break.
    /// </summary>
    public class GameProcessor
    {
        public static GameProcessor Instance { get; } = new GameProcessor();

        /// <summary>
        /// Called by the report when its user leaves it.
        /// </summary>
        public static Action ExitYearReport;

        public PartsMgr PartsMgr { get; private set; }

        /// <summary>
        /// Set while an earlier network break keeps the login part from entering the game.
        /// </summary>
        bool _netBroken;

        public void Init()
        {
            PartsMgr = new PartsMgr();
        }

        public void BreakNet()
        {
            _netBroken = false;
        }
    }

    /// <summary>
    /// 游戏部分管理: the registered parts by key, and the one entered.
    /// </summary>
    public class PartsMgr
    {
        readonly Dictionary<string, BaseGamePart> _parts = new Dictionary<string, BaseGamePart>();
        BaseGamePart _current;

        public void RegisterGamePart(BaseGamePart part)
        {
            _parts[part.Key] = part;
        }

        /// <summary>
        /// The current part quits first; the new one enters once that quit calls back.
        /// </summary>
        public void ChangeGamePart(string key)
        {
            BaseGamePart next;
            if (!_parts.TryGetValue(key, out next))
            {
                Debug.LogError("ChangeGamePart: no part " + key);
                return;
            }
            var last = _current;
            _current = next;
            Debug.Log("ChangeGamePart " + key);
            if (last == null)
            {
                next.Enter(null);
                return;
            }
            last.Quit(() => next.Enter(null));
        }
    }
}
