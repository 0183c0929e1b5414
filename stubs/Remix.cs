// Stand-in for the game's Remix config menu (Menu.Remix, Menu.Remix.MixedUI): settings bound on an
// options page, the page's items, and a yes/no dialog that waits for the host's answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using Menu.Remix;
using Menu.Remix.MixedUI;
using UnityEngine;

/// <summary>
/// ConfigHolder.Bind here only builds the setting and keeps no record of it, unlike Remix, whose
/// holder keeps its bound settings so they can be saved and loaded.
/// </summary>
public class OptionInterface
{
    public ConfigHolder config = new ConfigHolder();
    public OpTab[] Tabs;

    public virtual void Initialize() { }

    public class ConfigHolder
    {
        public Configurable<T> Bind<T>(string key, T defaultValue, ConfigurableInfo info = null) => new Configurable<T>(key, defaultValue, info);
    }
}

public abstract class ConfigurableBase
{
    public string key;
    public ConfigurableInfo info;
    public UIconfig BoundUIconfig;
    public abstract object BoxedValue { get; }
}

public class Configurable<T> : ConfigurableBase
{
    T value;
    public Configurable(string key, T defaultValue, ConfigurableInfo info)
    {
        this.key = key;
        this.info = info ?? new ConfigurableInfo("");
        Value = defaultValue;
    }
    public T Value
    {
        get => value;
        set => this.value = info.acceptable is ConfigAcceptableRange<T> range ? range.Clamp(value) : value;
    }
    public override object BoxedValue => value;
}

public class ConfigurableInfo
{
    public string description;
    public ConfigAcceptableBase acceptable;
    public ConfigurableInfo(string description, ConfigAcceptableBase acceptable = null)
    {
        this.description = description;
        this.acceptable = acceptable;
    }
}

public abstract class ConfigAcceptableBase { }

public class ConfigAcceptableRange<T> : ConfigAcceptableBase
{
    public T min, max;
    public ConfigAcceptableRange(T minValue, T maxValue)
    {
        min = minValue;
        max = maxValue;
    }
    public T Clamp(T value) => Comparer<T>.Default.Compare(value, min) < 0 ? min : Comparer<T>.Default.Compare(value, max) > 0 ? max : value;
}

namespace Menu.Remix
{
    public static class ValueConverter
    {
        public static string ConvertToString<T>(T value) => Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public static class ConfigConnector
    {
        static Action yes, no;
        /// <summary>The open yes/no dialog's text; null when none is open.</summary>
        public static string dialogText;

        /// <summary>
        /// This stub shows nothing on screen; it only stores the text and both callbacks until
        /// AnswerDialog is called.
        /// </summary>
        public static void CreateDialogBoxYesNo(string text, Action yes, Action no)
        {
            dialogText = text;
            ConfigConnector.yes = yes;
            ConfigConnector.no = no;
        }

        /// <summary>The player answers the open dialog, which closes it.</summary>
        public static void AnswerDialog(bool answer)
        {
            Action chosen = answer ? yes : no;
            dialogText = null;
            yes = no = null;
            chosen?.Invoke();
        }
    }
}

namespace Menu.Remix.MixedUI
{
    public class OpTab
    {
        public OptionInterface owner;
        public string name;
        public List<UIelement> items = new List<UIelement>();
        public OpTab(OptionInterface owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }

    public class UIelement
    {
        public Vector2 pos;
        public string description;
        public event Action OnUnload;
        public UIelement(Vector2 pos) => this.pos = pos;
        /// <summary>The menu unloads the page's items when it closes the page.</summary>
        public void Unload() => OnUnload?.Invoke();
    }

    public class OpLabel : UIelement
    {
        public string text;
        public bool bigText;
        public Color color;
        /// <summary>
        /// The size argument is ignored in this stub, unlike Remix, whose label keeps it as its
        /// size.
        /// </summary>
        public OpLabel(Vector2 pos, Vector2 size, string text, bool bigText = false) : base(pos)
        {
            this.text = text;
            this.bigText = bigText;
        }
        public OpLabel(float posX, float posY, string text, bool bigText = false) : this(new Vector2(posX, posY), Vector2.zero, text, bigText) { }
    }

    public class UIconfig : UIelement
    {
        public ConfigurableBase cfgEntry;
        string _value;
        public event Action OnChange;
        public UIconfig(ConfigurableBase config, Vector2 pos) : base(pos)
        {
            cfgEntry = config;
            config.BoundUIconfig = this;
            _value = ValueConverter.ConvertToString(config.BoxedValue);
        }
        public string value
        {
            get => _value;
            set
            {
                if (_value == value) return;
                _value = value;
                OnChange?.Invoke();
            }
        }
    }

    public class OpCheckBox : UIconfig
    {
        public Color colorEdge;
        public OpCheckBox(Configurable<bool> config, float posX, float posY) : base(config, new Vector2(posX, posY)) { }
    }

    public class OpTextBox : UIconfig
    {
        public OpTextBox(ConfigurableBase config, Vector2 pos, float sizeX) : base(config, pos) { }
    }
}
