/*
 * Event data that pairs a note with its position in Track.Notes.
 */
using JMNPlayer.Kernels;

namespace JMNPlayer.Players;

public class PlayedNoteEventArgs(int index, Note note) : EventArgs
{
    public int Index { get; } = index;
    public Note Note { get; } = note;
}
