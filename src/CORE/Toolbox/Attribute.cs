/*
 * Extends Rhino's ObjectAttributes with styling values (layer name, groups, diffuse, emissive,
 * opacity, roughness, metalness, dash pattern) kept in UserDictionary under "CORE-" keys,
 * alongside plot color, plot weight and object color. Protected flags record which of these values
 * were assigned. Both copying constructors pass a duplicate of the source to SetAttributes, which
 * copies the Rhino fields and user data and then calls SetDefaults. Getters read the dictionary
 * directly and depend on SetDefaults having created every key. MaterialName builds a name from the
 * material values.
 */
using Grasshopper;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace CORE.Toolbox
{
    public class Attribute : ObjectAttributes
    {

        /// <summary>
        /// A fresh instance gets a new Guid as both ObjectId and Name, all flags stay false, and
        /// SetDefaults creates every CORE key.
        /// </summary>
        public Attribute()
        {
            ObjectId = Guid.NewGuid();
            Name = ObjectId.ToString();
            SetDefaults();
        }

        /// <summary>
        /// Flags become true when a setter runs or when they are copied from another Attribute,
        /// whether or not the assigned value differs from the default.
        /// </summary>
        protected bool hasLayer = false;
        protected bool hasName = false;
        protected bool hasGraphic = false;
        protected Color defaultFill = Color.Transparent;
        protected bool hasStrokeColor = false;
        protected bool hasStrokeWeight = false;
        protected bool hasStrokePattern = false;
        protected bool hasObjectColor = false;
        protected bool hasMaterial = false;
        protected bool hasGroups = false;
        /// <summary>
        /// SetDefaults stores these colors only when the CORE-Diffuse or CORE-Emissive key is
        /// missing.
        /// </summary>
        protected Color defaultDiffuse = Color.Wheat;
        protected Color defaultEmissive = Color.Black;

        /// <summary>
        /// Copies every flag except the ones for hasGraphic's sources already listed, then copies
        /// the fields and dictionary from a duplicate of the source.
        /// </summary>
        public Attribute(Attribute attribute) //Clone
        {
            hasLayer = attribute.hasLayer;
            hasName = attribute.hasName;
            hasGroups = attribute.hasGroups;
            hasMaterial = attribute.hasMaterial;

            hasGraphic = attribute.hasGraphic;
            hasStrokeColor = attribute.hasStrokeColor;
            hasStrokeWeight = attribute.hasStrokeWeight;
            hasStrokePattern = attribute.hasStrokePattern;
            hasObjectColor = attribute.hasObjectColor;

            SetAttributes(attribute.Duplicate());
        }
        /// <summary>
        /// Plain ObjectAttributes carry no flags, so only hasLayer is set to true; the other flags
        /// stay false even if the copied dictionary already holds CORE values.
        /// </summary>
        public Attribute(ObjectAttributes attribute)
        {
            hasLayer = true;
            SetAttributes(attribute.Duplicate());
        }

        protected void SetAttributes(ObjectAttributes attribute)
        {
            ObjectId = attribute.ObjectId;

            LayerIndex = attribute.LayerIndex;
            CastsShadows = attribute.CastsShadows;
            ColorSource = attribute.ColorSource;
            CustomMeshingParameters = attribute.CustomMeshingParameters;
            // LayerIndex is assigned twice in this method, both times from the same source value.
            DisplayOrder = attribute.DisplayOrder; // Gets and sets display order, lower order is front to back - zero is default, negative is drawn front, and positive is drawn back.
            LayerIndex = attribute.LayerIndex;
            LinetypeIndex = attribute.LinetypeIndex;
            LinetypeSource = attribute.LinetypeSource;
            MaterialIndex = attribute.MaterialIndex;
            MaterialSource = attribute.MaterialSource;

            Mode = attribute.Mode;
            Name = attribute.Name;
            ObjectColor = attribute.ObjectColor;
            ObjectDecoration = attribute.ObjectDecoration;
            PlotColor = attribute.PlotColor;
            PlotColorSource = attribute.PlotColorSource;

            PlotWeight = attribute.PlotWeight;
            PlotWeightSource = attribute.PlotWeightSource;
            ReceivesShadows = attribute.ReceivesShadows;
            Space = attribute.Space;
            Url = attribute.Url;
            ViewportId = attribute.ViewportId;
            Visible = attribute.Visible;
            WireDensity = attribute.WireDensity;

            // Rhino:
            foreach (Rhino.DocObjects.Custom.UserData ud in attribute.UserData)
                if (ud != null) UserData.Add(ud);

            foreach (string key in attribute.GetUserStrings().AllKeys)
                SetUserString(key, attribute.GetUserString(key));

            // The dictionary is copied before SetDefaults runs, so values from the source survive
            // and only absent keys get defaults.
            UserDictionary.AddContentsFrom(attribute.UserDictionary);

            SetDefaults();
        }

        /// <summary>
        /// Each key is written only if it is missing, so calling this after a copy never overwrites
        /// existing values.
        /// </summary>
        public void SetDefaults()
        {
            if (!UserDictionary.ContainsKey("CORE-StrokePattern"))
                UserDictionary.Set("CORE-StrokePattern", "0");

            if (!UserDictionary.ContainsKey("CORE-Diffuse"))
                UserDictionary.Set("CORE-Diffuse", defaultDiffuse);

            if (!UserDictionary.ContainsKey("CORE-Emissive"))
                UserDictionary.Set("CORE-Emissive", defaultEmissive);

            if (!UserDictionary.ContainsKey("CORE-Roughness"))
                UserDictionary.Set("CORE-Roughness", 0.1);

            if (!UserDictionary.ContainsKey("CORE-Metalness"))
                UserDictionary.Set("CORE-Metalness", 0.5);

            if (!UserDictionary.ContainsKey("CORE-Opacity"))
                UserDictionary.Set("CORE-Opacity", 1d);

            if (!UserDictionary.ContainsKey("CORE-Groups"))
                UserDictionary.Set("CORE-Groups", "");

            if (!UserDictionary.ContainsKey("CORE-Layer"))
                UserDictionary.Set("CORE-Layer", "");
        }

        // Layer        
        public virtual string LayerName
        {
            // TryGetString leaves the out value null when the key is missing; once SetDefaults has
            // run, an unset layer reads back as an empty string.
            get { UserDictionary.TryGetString("CORE-Layer", out string layer); return layer; }
            set { hasLayer = true; UserDictionary.Set("CORE-Layer", value); }
        }

        // Groups
        public virtual bool HasGroups { get { return hasGroups; } }
        public virtual List<string> Groups
        {
            // Groups are stored as one comma-joined string: ["A","B"] is stored as "A,B" and split
            // back. The default "" splits to a list holding one empty string, and a group name
            // containing a comma comes back as two entries.
            get { UserDictionary.TryGetString("CORE-Groups", out string groups); return groups.Split(',').ToList(); }
            set { hasGroups = true; UserDictionary.Set("CORE-Groups", string.Join(",", value)); }
        }

        // Material
        public virtual bool HasMaterial { get { return hasMaterial; } }

        public virtual Color Diffuse
        {
            // The boxed value is cast straight to Color, which depends on SetDefaults having
            // stored a Color under this key.
            get { UserDictionary.TryGetValue("CORE-Diffuse", out object value); return (Color)value; }
            set { hasMaterial = true; UserDictionary.Set("CORE-Diffuse", value); }
        }
        public virtual Color Emissive
        {
            get { UserDictionary.TryGetValue("CORE-Emissive", out object value); return (Color)value; }
            set { hasMaterial = true; UserDictionary.Set("CORE-Emissive", value); }
        }
        public virtual double Opacity
        {
            get { UserDictionary.TryGetDouble("CORE-Opacity", out double value); return value; }
            set { hasMaterial = true; UserDictionary.Set("CORE-Opacity", value); }
        }
        public virtual double Roughness
        {
            get { UserDictionary.TryGetDouble("CORE-Roughness", out double value); return value; }
            set { hasMaterial = true; UserDictionary.Set("CORE-Roughness", value); }
        }
        public virtual double Metalness
        {
            get { UserDictionary.TryGetDouble("CORE-Metalness", out double value); return value; }
            set { hasMaterial = true; UserDictionary.Set("CORE-Metalness", value); }
        }

        // Stroke
        public virtual Color StrokeColor
        {
            get { return PlotColor; }
            // Setting the plot color source to PlotColorFromObject makes the object's own
            // PlotColor apply instead of a layer or parent value.
            set { hasStrokeColor = true; hasGraphic = true; PlotColor = value; PlotColorSource = Rhino.DocObjects.ObjectPlotColorSource.PlotColorFromObject; }
        }

        public virtual double StrokeWeight
        {
            get { return PlotWeight; }
            set { hasStrokeWeight = true; hasGraphic = true; PlotWeight = value; PlotWeightSource = Rhino.DocObjects.ObjectPlotWeightSource.PlotWeightFromObject; }
        }

        // Infill
        public virtual Color ObjColor
        {
            get { return ObjectColor; }
            set { hasObjectColor = true; hasGraphic = true; ObjectColor = value; ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject; }
        }

        // Dash Pattern
        public virtual List<double> StrokePatternList
        {
            // Entries in the stored comma list alternate sign by position: even positions are kept
            // positive and odd positions are negated. For example, "5,2,1,2" becomes [5, -2, 1,
            // -2], and the default "0" becomes [0]. Parsing uses the invariant culture, so
            // decimals must use a point, and a non-numeric entry throws.
            get
            {
                UserDictionary.TryGetString("CORE-StrokePattern", out string pattern);
                List<double> list = new List<double>();
                bool positive = true;
                foreach (string s in pattern.Split(','))
                {
                    if (positive)
                        list.Add(Convert.ToDouble(s, CultureInfo.InvariantCulture));

                    if (!positive)
                        list.Add(-Convert.ToDouble(s, CultureInfo.InvariantCulture));

                    positive = !positive;
                }

                return list;
            }
        }
        /// <summary>
        /// The setter stores the raw string without checking it; it is only parsed when
        /// StrokePatternList is read.
        /// </summary>
        public virtual string StrokePattern { 
            get 
            {
                UserDictionary.TryGetString("CORE-StrokePattern", out string pattern);
                return pattern;
            }
            set
            {
                hasStrokePattern = true;
                hasGraphic = true;
                UserDictionary.Set("CORE-StrokePattern", value);
            }
        }

        // Evaluate
        public virtual bool HasStrokeColor { get { return hasStrokeColor; } }
        public virtual bool HasStrokeWeight { get { return hasStrokeWeight; } }
        public virtual bool HasStrokePattern { get { return hasStrokePattern; } }
        public virtual bool HasObjectColor { get { return hasObjectColor; } }
        public virtual bool HasGraphic { get { return hasGraphic; } }
        /// <summary>
        /// HasLayer and HasName can be set directly, while the other flags change only through
        /// their value setters or the constructors.
        /// </summary>
        public virtual bool HasLayer { get { return hasLayer; } set { hasLayer = value; } }
        public virtual bool HasName { get { return hasName; } set { hasName = value; } }

        public virtual string MaterialName
        {
            get
            {
                // The name joins the prefix, the OLE integers of both colors and the three values
                // rounded to four places, for example "_O1_R0.1_M0.5" with the defaults. Equal
                // values give equal names. The doubles use the current culture's ToString, so the
                // decimal separator can vary.
                string materialName = "TTT";
                materialName = materialName + "-D" + ColorTranslator.ToOle(Diffuse).ToString();
                materialName = materialName + "_E" + ColorTranslator.ToOle(Emissive).ToString();
                materialName = materialName + "_O" + (Math.Round(Opacity, 4)).ToString();
                materialName = materialName + "_R" + (Math.Round(Roughness, 4)).ToString();
                materialName = materialName + "_M" + (Math.Round(Metalness, 4)).ToString();
                return materialName;
            }
        }

        /// <summary>
        /// Shows the Name, which for a new instance is the Guid string.
        /// </summary>
        public override string ToString()
        {
            return "CORE Attribute | " + Name;
        }
    }
}
