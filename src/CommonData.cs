/*
 * Holds mute flags on the SingletonData instance and static tables that map each StageTheme to
 * player and enemy colours and to a blind colour. Every colour is built with
 * CommonUtil.SetColorWith255 from channel values between 0 and 255. StageThemePlayerColor stores
 * opaque colours and swaps in PlayerEnemyAlpha only when a getter is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommonData : SingletonData<CommonData> 
{
    /// <summary>
    /// The mute flags are instance fields, so they are reached through the CommonData instance
    /// rather than statically. Both start unmuted.
    /// </summary>
    public bool isBgmMute = false;
    public bool isSeMute = false;

    /// <summary>
    /// Every theme has an entry in both stageThemePlayerColorMap and blindColorMap. A new theme
    /// must be added to both, or an indexer lookup for it will throw KeyNotFoundException.
    /// </summary>
    public enum StageTheme
    {
        Noon,
        Evening,
        Night,
        Ocean,
        Forest,
        Plain,
        Desert,
        Flower,
        Sky,
        Hell1, Hell2, Hell3
    }

    /// <summary>
    /// Lists the three Hell themes. None of the other nine themes are in this list.
    /// </summary>
    public static List<StageTheme> stageThemeHellModeList = new List<StageTheme>() { StageTheme.Hell1, StageTheme.Hell2, StageTheme.Hell3 };

    /// <summary>
    /// Holds one theme's player colour and its minimum and maximum enemy colours. The fields are
    /// private and set only by the constructor.
    /// </summary>
    public class StageThemePlayerColor 
    {
        Color playerColor;
        Color enemyColorMin;
        Color enemyColorMax;

        public StageThemePlayerColor(Color playerColor, Color enemyColorMin, Color enemyColorMax)
        {
            this.playerColor = playerColor;
            this.enemyColorMin = enemyColorMin;
            this.enemyColorMax = enemyColorMax;
        }

        /// <summary>
        /// Returns a copy with alpha replaced by PlayerEnemyAlpha, so the 255 alpha from the table
        /// never reaches the caller. Color is a struct, so the stored field is unchanged.
        /// </summary>
        public Color GetPlayerColor()
        {
            Color ret = playerColor;
            ret.a = PlayerEnemyAlpha;
            return ret;
        }
        /// <summary>
        /// Applies the same alpha override to the enemy minimum colour.
        /// </summary>
        public Color GetEnemyColorMin()
        {
            Color ret = enemyColorMin;
            ret.a = PlayerEnemyAlpha;
            return ret;
        }
        public Color GetEnemyColorMax()
        {
            Color ret = enemyColorMax;
            ret.a = PlayerEnemyAlpha;
            return ret;
        }
    }

    /// <summary>
    /// The player colour is white for every theme. Enemy minimum and maximum differ by theme: Noon
    /// runs from red (255,0,0) to yellow (255,255,0), while each Hell theme uses one colour for
    /// both ends.
    /// </summary>
    public static Dictionary<StageTheme, StageThemePlayerColor> stageThemePlayerColorMap = new Dictionary<StageTheme, StageThemePlayerColor>()
    {
        { StageTheme.Noon,      new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(255, 0, 0, 255),       CommonUtil.SetColorWith255(255, 255, 0, 255))   },
        { StageTheme.Evening,   new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(255, 255, 0, 255),   CommonUtil.SetColorWith255(0, 255, 255, 255))   },
        { StageTheme.Night,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(0, 255, 255, 255),   CommonUtil.SetColorWith255(255, 255, 0, 255))   },
        { StageTheme.Ocean,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(128, 255, 0, 255),   CommonUtil.SetColorWith255(255, 0, 0, 255))     },
        { StageTheme.Forest,    new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(128, 0, 128, 255),   CommonUtil.SetColorWith255(128, 255, 0, 255))   },
        { StageTheme.Plain,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(24, 128, 0, 255),    CommonUtil.SetColorWith255(0, 0, 255, 255))     },
        { StageTheme.Desert,    new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(0, 0, 255, 255),     CommonUtil.SetColorWith255(128, 0, 0, 255))     },
        { StageTheme.Flower,    new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(255, 64, 180, 255),  CommonUtil.SetColorWith255(64, 255, 180, 255))  },
        { StageTheme.Sky,       new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(0, 0, 0, 255),       CommonUtil.SetColorWith255(255, 200, 255, 255)) },
        { StageTheme.Hell1,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(255, 0, 0, 255),       CommonUtil.SetColorWith255(255, 0, 0, 255))     },
        { StageTheme.Hell2,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(255, 0, 255, 255),     CommonUtil.SetColorWith255(255, 0, 255, 255))   },
        { StageTheme.Hell3,     new StageThemePlayerColor(CommonUtil.SetColorWith255(255, 255, 255, 255),   CommonUtil.SetColorWith255(48, 64, 255, 255),     CommonUtil.SetColorWith255(48, 64, 255, 255))   },
    };

    /// <summary>
    /// Static fields are initialized in textual order, so this is still 0 while the map above is
    /// built. That works only because the constructor never reads it and the getters read it later.
    /// The value is about 0.75 opacity.
    /// </summary>
    private static float PlayerEnemyAlpha = 0.7529412f;

    /// <summary>
    /// Blind colours are fully opaque, and the three Hell themes use black.
    /// </summary>
    public static Dictionary<StageTheme, Color> blindColorMap = new Dictionary<StageTheme, Color>()
    {
        {StageTheme.Noon,   CommonUtil.SetColorWith255(80, 80, 80, 255)    },
        {StageTheme.Evening,   CommonUtil.SetColorWith255(60, 10, 10, 255)    },
        {StageTheme.Night,   CommonUtil.SetColorWith255(15, 15, 35, 255)    },
        {StageTheme.Ocean,   CommonUtil.SetColorWith255(0, 40, 60, 255)    },
        {StageTheme.Forest,   CommonUtil.SetColorWith255(10, 50, 40, 255)    },
        {StageTheme.Plain,   CommonUtil.SetColorWith255(130, 130, 100, 255)    },
        {StageTheme.Desert,   CommonUtil.SetColorWith255(70, 40, 10, 255)    },
        {StageTheme.Flower,   CommonUtil.SetColorWith255(230, 110, 110, 255)    },
        {StageTheme.Sky,   CommonUtil.SetColorWith255(110, 110, 230, 255)    },
        {StageTheme.Hell1,   CommonUtil.SetColorWith255(00, 00, 00, 255)    },
        {StageTheme.Hell2,   CommonUtil.SetColorWith255(00, 00, 00, 255)    },
        {StageTheme.Hell3,   CommonUtil.SetColorWith255(00, 00, 00, 255)    },
    };
}
