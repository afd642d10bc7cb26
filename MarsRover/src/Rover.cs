/*
 * Scene node that imports the rover model as a RoverBody child, first setting the global import
 * defaults to scale 0.01 with a roll of -π/2 and a yaw of π/2.
 */
using VisimBox.Scene;
using VisiMath;

namespace MarsRover
{
    public class Rover : Node
    {
        public Rover()
        {
            NodeFactory.Settings.DefaultScale = 0.01f;
            NodeFactory.Settings.DefaultTrans = new QTransformation();
            NodeFactory.Settings.DefaultTrans.Roll(-MathTools.HalfPi);
            NodeFactory.Settings.DefaultTrans.Yaw(MathTools.HalfPi);
            Node body = NodeFactory.ImportNodes("models/MarsRover.obj");


            AddNode(body, "RoverBody");

            Trans = new QTransformation();

            
        }


    }


}
