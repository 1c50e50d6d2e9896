/*
 * A parse error that carries a formatted message and where it happened. The Create overloads cover
 * three cases: the whole score, an attribute line (its zero-based index and text), and a position
 * in the note string. For the last case the character is read from the string, so pos must lie
 * inside it.
 */
using System;

namespace JMNPlayer.Kernels;

internal class NoteParsingException : Exception
{
    public int Position { get; }
    public char Character { get; }
    public string Text { get; }

    private NoteParsingException(int p, char c, string t, string msg) : base(msg) { Position = p; Character = c; Text = t; }

    public static NoteParsingException Create(string error) => new(0, '\0', error, $"Parsing failed since {error}.");
    public static NoteParsingException Create(int line, string text, string error) => new(line, '\0', text,
        $"Parsing failed at line {line}\"{text}\": {error}.");
    public static NoteParsingException Create(string notes, int pos, string error)
    {
        var c = notes[pos];
        return new NoteParsingException(pos, c, string.Empty,
        $"Parsing note failed at {pos}'{c}': {error}.");
    }
}
