// The dialog characters' states: a talking loop, a head loop and the short head turn that their
// behaviours trigger now and then, going back to the head loop when it ends.
static partial class ClipTable
{
    static partial void Dialogs()
    {
        Loop("master_talk", 1f);
        Loop("master_head", 1f);
        Clip("master_head_turn", 0.5f);
        Loop("cat_talk", 1f);
        Loop("cat_head", 1f);
        Clip("cat_head_turn", 0.5f);
    }
}
