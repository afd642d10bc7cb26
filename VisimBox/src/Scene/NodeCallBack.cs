/*
 * Callback taking the calling Node and an untyped argument object.
 */
namespace VisimBox.Scene
{
    public delegate void NodeCallBack(Node caller, object args);
}
