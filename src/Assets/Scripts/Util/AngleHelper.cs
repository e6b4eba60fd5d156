/*
 * Turns a distance and an angle in radians into x and y offsets; the private constructor makes
 * DeltaXYFromAngle the only way to create one.
 */
using System;

namespace Assets.Scripts.Util
{
    public class AngleHelper
    {
        public double X;
        public double Y;
        private AngleHelper()
        {     
        }
        
        public static AngleHelper DeltaXYFromAngle(double Distance, double Angle)
        {      
            AngleHelper ah = new AngleHelper();
           
            ah.X = Distance * Math.Cos(Angle);
            ah.Y = Distance * Math.Sin(Angle);
            

            return ah;               
        }
    }
   
}
