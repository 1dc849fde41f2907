/*
 * Holds a trend as a list of X/Y text points plus header fields: table name, info, table point
 * count, point count and error code. It converts to and from XML with XmlSerializer, writes and
 * reads a delimited export file, and can thin the list or drop old points from its front. Points
 * live in an ArrayList, and the Trend array property copies them out and back in for
 * serialization.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace BrataRex.Data.TrendCurve
{
	/// <summary>
	/// Summary pointdescription for TrendCurve.
	/// </summary>
	[System.Xml.Serialization.XmlRoot("TrendCurve")]

	public class TrendCurve
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor. It also guarantees a non-null point
		/// list and non-null strings.
		/// </summary>
		public TrendCurve()
		{
			noPoints = 0;
            noPointsTable = 0;
			errCode = "";
			tableName = "";
			info = "";
			trend = new ArrayList();
		}

        /// <summary>
        /// Keeps one point in every Interval + 1. Example: 10 points with Max 4 give Interval 3, so
        /// only the points at zero-based positions 3 and 7 survive and noPoints becomes 2. Lists of
        /// Max points or fewer are left alone.
        /// </summary>
        public void AdjustNumberOvTrend(int Max)
        {
            if (trend.Count <= Max)
                return;
            int Interval = trend.Count / Max + 1;
            int counter = 0;
            for ( int i = 0; i < trend.Count; i ++ )
            {
                if ( counter++ == Interval )
                    counter = 0;
                else
                {
                    // Removing a point shifts the later points down, so i is stepped back to test
                    // the shifted point at the same index.
                    trend.RemoveAt(i);
                    i--;
                }
            }
            noPoints = trend.Count;
        }
        public static TrendCurve CreateFromXMLString(String XMLStr)
        {
            TrendCurve result;

            System.Xml.Serialization.XmlSerializer xs =
                new System.Xml.Serialization.XmlSerializer(typeof (TrendCurve));

            StringReader sr = new StringReader(XMLStr);
            result = (TrendCurve) xs.Deserialize(sr);
            sr.Close();

            return result;
        }
        /// <summary>
        /// XmlSerializer writes through a StringWriter, so the XML declaration names utf-16
        /// encoding.
        /// </summary>
        public String GetXMLString()
        {
            XmlSerializer xs = new XmlSerializer(typeof(TrendCurve));
            StringWriter writer = new StringWriter();
            xs.Serialize(writer, this);
            return writer.ToString();
        }

        /// <summary>
        /// The header holds tableName, info, noPointsTable, noPoints and errCode, and each line a
        /// point, with Separator between fields, as ReadExportFile reads them with ';'. Data is
        /// appended about every thousand lines to keep the string short. Always returns true; I/O
        /// errors propagate to the caller.
        /// </summary>
        public bool WriteExportFile(String FilePath, String Separator)
        {
            if ( System.IO.File.Exists(FilePath))
                System.IO.File.Delete(FilePath);
            // The header takes its point count from the noPoints field, not from the live count
            // that NoPoints returns.
            System.IO.File.WriteAllText(FilePath, tableName + Separator + info + Separator + noPointsTable.ToString() +
                Separator + noPoints.ToString() + Separator + errCode + "\r\n");
            String S = "";
            int Counter = 0;
            for ( int i = 0; i < this.Trend.Length; ++i)
            {
                S += this.Trend[i].X + Separator + this.Trend[i].Y + "\r\n";
                // Counter reaches 1001 after 1001 lines, so the first flush carries 1002 lines,
                // and so does each later batch.
                if (Counter > 1000)
                {
                    System.IO.File.AppendAllText(FilePath, S);
                    Counter = 0;
                    S = "";
                }
                else
                    ++Counter;
            }
            if ( S.Length > 0)
                System.IO.File.AppendAllText(FilePath, S);

            return true;
        }
        /// <summary>
        /// Splits on ';' only. The header is used only when it has at least five fields, and field
        /// 1 is skipped. Every line after the header is read as a point, so a line without ';'
        /// throws and makes the method return null.
        /// </summary>
        public static TrendCurve ReadExportFile(String FileName)
        {
            // A missing file gives null without throwing. An empty file fails at Lines[0], and the
            // catch also gives null.
            if ( !System.IO.File.Exists(FileName))
                return null;
            try
            {
                TrendCurve TC = new TrendCurve();
                String [] Lines =  System.IO.File.ReadAllLines(FileName);
                String[] Fields = Lines[0].Split(new char[] { ';' });
                if ( Fields.Length >= 5 )
                {
                    TC.TableName = Fields[0];
                    // Header counts go through Convert.ToInt32, so non-numeric text there makes
                    // the whole read return null.
                    TC.NoPointsTable = Convert.ToInt32(Fields[2]);
                    TC.NoPoints = Convert.ToInt32(Fields[3]);
                    TC.ErrCode = Fields[4];
                }
                for ( int i = 1; i < Lines.Length; ++i )
                {
                    TrendPoint TP = new TrendPoint();
                    Fields = Lines[i].Split(new char[] { ';' });
                    TP.X = Fields[0];
                    TP.Y = Fields[1];
                    // Points are added straight to the list. The header's NoPoints value only sets
                    // the field that WriteExportFile uses, while NoPoints itself reports the real
                    // count.
                    TC.trend.Add(TP);
                }
                return TC;
            }
            catch ( Exception )
            {
                return null;
            }
        }
        
        private int noPoints;
        private int noPointsTable;
        private string errCode;
        private string info;
        private string tableName;
		private ArrayList trend;

        
        [System.Xml.Serialization.XmlElement("NoPoints")]
		public int NoPoints
		{
			get
			{
				// Reports the live list count and ignores the field that the setter, including
				// during deserialization, writes.
				return trend.Count; 
			}
			set
			{
				noPoints = value;
			}
		}
        
        
        [System.Xml.Serialization.XmlElement("NoPointsTable")]
        public int NoPointsTable
        {
            get
            {
                return noPointsTable;
            }
            set
            {
                noPointsTable = value;
            }
        }

            
        [System.Xml.Serialization.XmlElement("ErrCode")]
		public string ErrCode
		{
			get
			{
				return errCode; 
			}
			set
			{
				errCode = value;
			}
		}
        
        
        [System.Xml.Serialization.XmlElement("TableName")]
		public string TableName
		{
			get
			{
				return tableName; 
			}
			set
			{
				tableName = value;
			}
        }

        [System.Xml.Serialization.XmlElement("Info")]
        public string Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }
		
		public void AddPoint(TrendPoint T)
		{
		    trend.Add(T);
			// Refreshes the field that the export header uses so that it matches the list.
			NoPoints = trend.Count;
		}

        /// <summary>
        /// Serialized as one TR element per point. Changes to the returned array do not touch the
        /// curve.
        /// </summary>
        [System.Xml.Serialization.XmlElement("TR")]
        public TrendPoint[] Trend
		{
			get
			{
                TrendPoint[] A = new TrendPoint[trend.Count];
                trend.CopyTo(A);
				return A;
			}
			set
			{
                // A null assignment is ignored; any other array replaces all current points.
                if (value == null)
					return;
				trend.Clear();
				foreach (TrendPoint TP in value)
				    trend.Add(TP);
			}
		}

        public void RemovePointsOlderThen(DateTime T)
        {
            if (trend == null)
                return;
            // The loop index never advances, so each pass tests the first point. Leading points
            // whose X, parsed with the Swedish culture, is earlier than T are removed until one is
            // not or the list is empty. Older points that come after a newer one are kept, and an
            // unparseable X throws.
            for (int i = 0; i < trend.Count; --i, ++i)
            {
                if (Convert.ToDateTime(((TrendPoint)trend[i]).X, BrataRex.Common.Language.SwedishCulture) < T)
                    trend.RemoveAt(i);
                else
                    break;
            }
        }
    }
	
    
    /// <summary>
    /// The root name C applies only when a point is serialized on its own; inside TrendCurve each
    /// point is named TR.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("C")]
	public class TrendPoint
	{
        protected string x;
        protected string y;
		
		public TrendPoint()
		{
		}
		
        [System.Xml.Serialization.XmlElement("X")]
		public string X
		{
			get
			{
				return x; 
			}
			set
			{
				x = value;
			}
		}
		
        [System.Xml.Serialization.XmlElement("Y")]
		public string Y
		{
			get
			{
				return y; 
			}
			set
			{
				y = value;
			}
		}
	}
}
