/*
 * Collects CSS declarations and renders them as the text of a style attribute. Declarations added
 * through AddStyle are trimmed and kept in a set, while the optional user string from the
 * constructor is normalized once and appended as a single entry when Build runs. The struct holds
 * only a reference to its set, so each call returns a copy that shares the same set, which is what
 * lets chained calls accumulate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.evrivo.lib.BlazorComponents.Helpers;

/// <summary>
/// Represents style builder helper.
/// </summary>
public readonly struct StyleBuilder
{
    /// <summary>
    /// Shared by every copy of this builder; exact duplicate declarations collapse to one, but the
    /// same property with two different values is kept twice.
    /// </summary>
    private readonly HashSet<string> _styles;
    private readonly string _userStyles;

    /// <summary>
    /// Initializes new instance of <see cref="Helpers.StyleBuilder"/>
    /// </summary>
    public StyleBuilder()
    {
        _styles = [];
    }

    /// <summary>
    /// Initializes new instance of <see cref="Helpers.StyleBuilder"/>.
    /// </summary>
    /// <param name="userStyles">The style to be used.</param>
    public StyleBuilder(string userStyles)
    {
        _styles = [];
        // For example " color:red;; margin:0 ;" becomes "color:red; margin:0", and a null or blank
        // argument leaves the field null.
        _userStyles = string.IsNullOrWhiteSpace(userStyles)
            ? null
            : string.Join("; ", userStyles.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Where(i => !string.IsNullOrWhiteSpace(i)));
    }

    /// <summary>
    /// Adds a style to builder.
    /// </summary>
    /// <param name="style">A style to be added.</param>
    public StyleBuilder AddStyle(string style)
    {
        return AddRaw(style);
    }

    /// <summary>
    /// Adds a style to builder.
    /// </summary>
    /// <param name="prop">The style's property.</param>
    /// <param name="value">The style's value.</param>
    public StyleBuilder AddStyle(string prop, string value)
    {
        return AddRaw(prop + ": " + value);
    }

    /// <summary>
    /// Adds a style to builder if a given condition is true.
    /// </summary>
    /// <param name="prop">The style's property.</param>
    /// <param name="value">The style's value.</param>
    /// <param name="when">The condition to be met.</param>
    public StyleBuilder AddStyle(string prop, string value, bool when)
    {
        return when ? AddStyle(prop, value) : this;
    }

    /// <summary>
    /// Adds a style to builder if a given condition delegate is true.
    /// </summary>
    /// <param name="prop">The style's property.</param>
    /// <param name="value">The style's value.</param>
    /// <param name="when">The condition delegate to be evaluated.</param>
    public StyleBuilder AddStyle(string prop, string value, Func<bool> when)
    {
        return AddStyle(prop, value, when());
    }

    /// <summary>
    /// Builds the CSS string to be placed in a "style" attribute.
    /// </summary>
    public string Build()
    {
        var styles = string.IsNullOrWhiteSpace(_userStyles)
            ? _styles.ToList()
            : _styles.Union(new string[] {_userStyles}).ToList();
        // Example: with "width: 50%" added and user styles "color:red", each entry gets "; " and
        // the end is trimmed, giving "width: 50%; color:red;"; with nothing at all, null is
        // returned instead of an empty string.
        return styles.Any()
            ? string.Concat(styles.Select(s => s + "; ")).TrimEnd()
            : null;
    }

    /// <summary>
    /// String representation.
    /// </summary>
    public override string ToString()
    {
        return Build();
    }

    private StyleBuilder AddRaw(string style)
    {
        if (!string.IsNullOrWhiteSpace(style))
        {
            // Trailing semicolons are stripped so Build can add its own separator without doubling
            // it, e.g. "width: 50%;" is stored as "width: 50%".
            _styles.Add(style.Trim().TrimEnd(';'));
        }

        return this;
    }
}
