/*
 * Holds a price rounding rule, made of a method plus two numeric parameters, and can copy it,
 * write and read it as XML, and apply it to a value. Apply is the only place the parameters take
 * effect. Under MidpointRoundingAwayFromZero, Parameter1 sets how many steps make one unit and
 * Parameter2 sets the decimal places of the final result. None or any other method returns the
 * input unchanged. GetNewRoundingAt5Cent_HalfwayRoundedUp builds a ready-made instance of that
 * rule.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using System.Xml;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// This object represents the rounding of a price
    /// </summary>
    [ComVisible(true)]
    [Browsable(true)]
    [Description("The rounding applied to prices")]
    public class MITEBEX_Rounding : MITEBEX_XmlSerializableDeserializable
    {
        #region "XMl TAGS"

        /// <summary>
        /// XmlTag Name
        /// </summary>
        private const string _parameter1TagName = "parameter1";

        /// <summary>
        /// XmlTag Name
        /// </summary>
        private const string _parameter2TagName = "parameter2";


        /// <summary>
        /// XmlTag Name
        /// </summary>
        private const string _methodTagName = "method";

        #endregion

        #region "Properties"


        /// <summary>
        /// The method used to apply the rounding to apply
        /// </summary>
        [Browsable(true)]
        [Description("The method used to apply the rounding")]
        public MITEBEX_RoundingMethod Method { get; set; }


        /// <summary>
        /// The first parameter applied to the rounding method
        /// </summary>
        [Browsable(true)]
        [Description("The first parameter applied to the rounding method")]
        public double Parameter1 { get; set; }


        /// <summary>
        /// The second parameter applied to the rounding method
        /// </summary>
        [Browsable(true)]
        [Description("The second parameter applied to the rounding method")]
        public double Parameter2 { get; set; }

        #endregion

        #region "Initialling"

        public MITEBEX_Rounding(MITEBEX_Rounding src)
        {
            // A null source leaves all three properties at their type defaults, without the
            // assignments the parameterless constructor makes.
            if (src == null) return;
            Parameter1 = src.Parameter1;
            Parameter2 = src.Parameter2;
            Method = src.Method;
        }

        public MITEBEX_Rounding()
        {
            Parameter1 = 0;
            Parameter2 = 0;
            Method = MITEBEX_RoundingMethod.None;
        }

        #endregion


        public override string ToString()
        {
            // Only Parameter1 and Method appear, so two roundings that differ only in Parameter2
            // print the same text.
            return Parameter1 + " using " + Method + " method";
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            // Base serialization
            base.SerializeIntoXmlNode(parentNode);

            // Serialize
            SerializationProcessor.SerializeIntoXmlNode(parentNode, Method, _methodTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, Parameter1, _parameter1TagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, Parameter2, _parameter2TagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }


        /// <summary>
        /// see base class
        /// </summary>        
        public override void FromXmlNode(XmlNode nodo)
        {
            // Checking parameter
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(456778990111705, "nodo", @"Unable to deserialize because the given xml node is null");

            // Get method
            Method = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromParentXmlNode(nodo, Method, _methodTagName, MITEBEX_RoundingMethod.MidpointRoundingAwayFromZero);

            // Get value
            Parameter1 = SerializationProcessor.FromParentXmlNode_Double(nodo, _parameter1TagName, 0);
            // Missing parameter tags read as 0. The method read above defaults to
            // MidpointRoundingAwayFromZero rather than the None set by the parameterless
            // constructor, so a node without a method tag still rounds.
            Parameter2 = SerializationProcessor.FromParentXmlNode_Double(nodo, _parameter2TagName, 0);
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override string XmlNodeTagName
        {
            get { return "rounding"; }
        }

        /// <summary>
        /// Apply rounding
        /// </summary>        
        public double Apply(double input)
        {
            switch (Method)
            {
                case MITEBEX_RoundingMethod.None:
                    return input;

                case MITEBEX_RoundingMethod.MidpointRoundingAwayFromZero:
                    // Scaling by Parameter1, rounding to a whole number with halves going away
                    // from zero, then dividing back snaps the input to a multiple of 1/Parameter1.
                    // The outer Round then keeps (int)Parameter2 decimals, dropping any fraction
                    // of Parameter2, and Math.Round throws if that count is outside 0 to 15. With
                    // 20 and 2, 3.12 × 20 = 62.4 → 62 → 3.1, and 3.125 × 20 = 62.5 → 63 → 3.15.
                    return System.Math.Round(System.Math.Round(input * Parameter1, MidpointRounding.AwayFromZero) / Parameter1, (int)Parameter2);
                    
                // Any other method value, including an enum value with no named member, leaves the
                // input as it is.
                default:
                    return input;
            }
        }


        /// <summary>
        /// Each call returns a new instance, so a caller can change it without affecting others.
        /// Twenty steps per unit gives 0.05 increments, and the result is kept to two decimals.
        /// </summary>
        public static MITEBEX_Rounding GetNewRoundingAt5Cent_HalfwayRoundedUp()
        {
            var result = new MITEBEX_Rounding();
            result.Method = MITEBEX_RoundingMethod.MidpointRoundingAwayFromZero;
            result.Parameter1 = 20;
            result.Parameter2 = 2;
            return result;
        }
    }
}
