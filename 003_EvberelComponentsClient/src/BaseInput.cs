/*
 * Adds to Blazor's InputBase a common set of parameters that concrete input components inherit; it
 * has no logic of its own.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

// ReSharper disable once CheckNamespace

// ReSharper disable All

namespace Evberel.Components.Client;

#pragma warning disable 1591

public abstract class BaseInput<
	TValue> : InputBase<TValue> {
	[Parameter] public string Name { get; set; }

	[Parameter] public bool Required { get; set; }

	/// <summary>
	/// An expression naming the value to validate, kept apart from the ValueExpression that
	/// InputBase already takes.
	/// </summary>
	[Parameter] public Expression<Func<TValue>> ValidateFor { get; set; }

	[Parameter] public string Icon { get; set; }

	[Parameter] public IconPosition IconPosition { get; set; }

	[Parameter] public bool OnlyShowValidationMessageIfExists { get; set; }
} 
