/*
 * A tree view node that keeps a reference to the scene Node it stands for.
 */
using System.Windows.Forms;
using VisimBox;
using VisimBox.Scene;

namespace SymeNia
{
    public class VSTreeNode:TreeNode
     {
        public Node myNode;
        public VSTreeNode(string name, Node val) : base(name) 
         {
           myNode=val;
         }
     }
}
