// Stand-in for Brism's CodeLanguage, made for this project (no registry serves Brism here).
namespace Brism;

/// <summary>The languages the editor shows code in; each maps to a "language-*" css class.</summary>
public enum CodeLanguage
{
    Json,
    XML,
    HTML,
}
