/*
 * Returns to script callers a JSON list of batch codes from tblItem_detail that start with the
 * given prefix, each paired with its item-detail ID.
 */
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using System.Web.Script.Services;

namespace Products.Services
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Script.Services.ScriptService]
    public class AutoCompleteSearch : System.Web.Services.WebService
    {
        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public string[] SearchCustomers(string prefix)
        {
            List<string> batchCodes = new List<string>();
            using (SqlConnection conn = new SqlConnection())
            {
                conn.ConnectionString = System.Configuration.ConfigurationManager.ConnectionStrings
                        ["TALDARENConnectionString"].ConnectionString;
                using (SqlCommand cmd = new SqlCommand())
                {

                    // The prefix is sent as a parameter and '%' is appended inside the SQL, giving
                    // a starts-with match. Any % or _ in the prefix still acts as a LIKE wildcard.
                    cmd.CommandText = "select RTRIM(fld_batch_Code) [ProdDesc],fld_ItemDetail_ID [ID] from tblItem_detail where fld_batch_Code like @SearchText" + " + '%'";
                    cmd.Parameters.AddWithValue("@SearchText", prefix);
                    cmd.Connection = conn;
                    conn.Open();
                    using (SqlDataReader sdr = cmd.ExecuteReader())
                    {
                        while (sdr.Read())
                        {
                            // Each entry is "code-ID"; for example, trimmed code B12 with ID 40
                            // gives "B12-40", and the ID is the text after the last hyphen.
                            batchCodes.Add(string.Format("{0}-{1}", sdr["ProdDesc"], sdr["ID"]));
                        }
                    }
                    conn.Close();
                }
                // An empty array comes back when nothing matches.
                return batchCodes.ToArray();
            }
        }


    }
}
