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
         
            double a, b;           
            AngleHelper ah = new AngleHelper();
           
            a = Distance * Math.Cos(Angle);            
            b = Distance * Math.Sin(Angle);                                              
            ah.X = a;
            ah.Y = b;
            

            return ah;               
        }
    }
   
}
