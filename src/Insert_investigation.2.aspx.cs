/*
 * Web page for keeping investigations with a department and price. On first load it fills one
 * drop-down with active investigation names and another with active department names, and picking
 * a name looks up its price. ImageButton1_Click saves the chosen department, name and price into
 * ins_investigation unless that trio, or the same department and name at another price, is already
 * stored. A second view lists active saved entries in GridView1; a row command loads one entry
 * into an update panel, and ImageButton2_Click writes its new price, keyed by an id held in
 * session. The entry side works on con and the grid and update side on cn, and each method opens
 * and closes its connection within itself.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Web.Configuration;
public partial class Insert_investigation : System.Web.UI.Page
{
    /// <summary>
    /// con serves the entry side (lists and inserts); each method opens it in try and closes it in
    /// finally, so two methods must not nest on it.
    /// </summary>
    SqlConnection con = new SqlConnection(common.connect());
    SqlCommand com;
    SqlDataAdapter da;
    /// <summary>
    /// cn serves the grid and update side under the same rule; fn_invgetdept closes it before
    /// fn_showgrid opens it again.
    /// </summary>
    SqlConnection cn = new SqlConnection(common.connect());
    SqlCommand cmd;
    SqlDataReader dtrd;
    SqlDataAdapter sda;
    /// <summary>
    /// The data sets are created with each page instance, so on a postback they start empty and
    /// Tables[0] is whatever the handler fills first.
    /// </summary>
    DataSet ds = new DataSet();
    DataSet ds1 = new DataSet();
    DataSet ds2 = new DataSet();
    /// <summary>
    /// Hold the current row's department, name, id and price while ImageButton1_Click scans
    /// existing entries.
    /// </summary>
    string a, b, c, d;
    /// <summary>
    /// r takes the rows affected by the price update; n counts existing entries with the chosen
    /// department and name.
    /// </summary>
    int r, n;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The lists are bound only on the first request; on postbacks they keep their items
        // through view state.
        if (!IsPostBack)
        {
            // Order matters: this fills ds1's unnamed first table, and DropDownList2 binds ds1
            // without a member, so it takes the first table; running fn_getdeptm first would put
            // departments there.
            fn_getinvestigation();
            fn_getdeptm();
        }
    }
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        hide();
        fn_insertdept();
    }

    protected void LinkButton2_Click1(object sender, EventArgs e)
    {
        hide_new();
        fn_showgrid();
    }
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
    }
    public void fn_getdeptm()//getting investigation department name .
    {
        try
        {
            con.Open();
            // Only departments with status '1' are listed, and distinct drops repeated names.
            string str = "select distinct deptname from department where status='1'";
            da = new SqlDataAdapter(str,con);
            // A named table sits beside the investigation names already in ds1 instead of becoming
            // its first table.
            da.Fill(ds1, "department");
            DropDownList1.DataSource = ds1.Tables["department"];
            DropDownList1.DataBind();
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            con.Close();
        }
    }
    public void fn_insertdept()
    {
        try
        {
            con.Open();
            com=new SqlCommand("insert into department(deptname) values(@deptname)",con);
            com.Parameters.AddWithValue("@deptname", TextBox3.Text);
            com.ExecuteNonQuery();
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            con.Close();
        }
    }
    /// <summary>
    /// Hides the department selector and its link; fn_clear and LinkButton3_Click show them again.
    /// </summary>
    public void hide()
    {
        td_text3.Visible = false;
        DropDownList1.Visible = false;
        LinkButton1.Visible = false;
       
    }

    public void hide_new()
    {
        // Switches from the new-entry table to the existing-entries row; LinkButton3 and
        // LinkButton4 switch back.
        tbl_new.Visible = false;
        tr_exist.Visible = true;
    }
    public void fn_getinvestigation() // getting investigation name from investigation table...
    {
        try
        {
            con.Open();
            string str = "select distinct invest_name from investigation where status='1'";
            da = new SqlDataAdapter(str,con);
            da.Fill(ds1);
            DropDownList2.DataSource = ds1;
            DropDownList2.DataBind();
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            con.Close();
        }
    }

    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            con.Open();
            DataTable dt = new DataTable();
            // If a name has several distinct prices, only the first returned row is shown, e.g.
            // prices 100 and 120 give whichever the query returns first.
            SqlDataAdapter adp = new SqlDataAdapter("select distinct invest_price from investigation where invest_name=@invest_name", con);
            adp.SelectCommand.Parameters.AddWithValue("@invest_name", DropDownList2.SelectedValue);
            adp.Fill(dt);
            if (dt.Rows.Count != 0)
            {
                TextBox1.Text = dt.Rows[0]["invest_price"].ToString();
            }
            else
            {
                // An unknown name clears the price, which then stops ImageButton1_Click at its
                // empty check.
                TextBox1.Text = "";
            }
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            con.Close();
        }
    }

    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            // A DropDownList's Text is its selected value, so each check is on the chosen value;
            // any empty one only shows an alert.
            if (string.IsNullOrEmpty(DropDownList1.Text)||string.IsNullOrEmpty(DropDownList2.Text)||string.IsNullOrEmpty(TextBox1.Text))
            {
                Response.Write("<script>alert('please select investigation');</script>");
            }
            else
            {
                con.Open();
                // wrd looks for the exact trio; adp fetches every entry with the chosen name,
                // whatever its department or price.
                string sql = "select * from ins_investigation where deptname=@deptname and investigation_name=@investigation_name and price=@price";
                SqlDataAdapter wrd = new SqlDataAdapter(sql, con);
                wrd.SelectCommand.Parameters.AddWithValue("@deptname", DropDownList1.SelectedValue);
                wrd.SelectCommand.Parameters.AddWithValue("@investigation_name", DropDownList2.SelectedValue);
                wrd.SelectCommand.Parameters.AddWithValue("@price", TextBox1.Text);
                SqlDataAdapter adp = new SqlDataAdapter("select * from ins_investigation where investigation_name=@investigation_name", con);
                adp.SelectCommand.Parameters.AddWithValue("@investigation_name", DropDownList2.Text);
                // ds1 is empty on this postback, so wrd's rows become ds1.Tables[0], the table
                // tested below.
                wrd.Fill(ds1);
                adp.Fill(ds);
                if (ds1.Tables[0].Rows.Count > 0)
                {
                    Label1.Text = "Investiagion Name already Exists";
                }
                else
                {
                    n = 0;
                    // Example: an entry (A, X, 100) exists and the user picks A, X at 120; wrd
                    // finds nothing, the loop matches A and X, shows its id and 100, sets n to 1
                    // and nothing is inserted. Picking B, X instead leaves n at 0 and inserts.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        a = ds.Tables[0].Rows[i]["deptname"].ToString();//already having deptname
                        b = ds.Tables[0].Rows[i]["investigation_name"].ToString();//already having investigation_name..
                        c = ds.Tables[0].Rows[i]["ids"].ToString();//already having id's of investigation..
                        d = ds.Tables[0].Rows[i]["price"].ToString();

                        if (a == DropDownList1.SelectedValue && b == DropDownList2.SelectedValue)//checking for deptname & invstigation_name..
                        {
                            Label1.Visible = true;
                            // The text is HTML-encoded before display, so markup characters in the
                            // names show as text.
                            Label1.Text = HttpUtility.HtmlEncode(DropDownList1.SelectedValue + " & " + DropDownList2.SelectedValue + " are already exists in this id number" + " " + c + " & its price :" + d);
                            n++;
                        }
                        else if (n < 1)
                        {
                            // Reached only while no match has been seen, so a later non-matching
                            // row does not hide a match's message.
                            Label1.Visible = false;
                        }
                    }
                    if (n < 1)
                    {
                        // The insert names its columns and marks the entry active (status '1'),
                        // so the grid of saved entries lists it.
                        SqlCommand com = new SqlCommand("insert into ins_investigation(deptname,investigation_name,price,status) values(@deptname,@investigation_name,@price,'1')", con);
                        com.Parameters.AddWithValue("@deptname", DropDownList1.SelectedValue);
                        com.Parameters.AddWithValue("@investigation_name", DropDownList2.SelectedValue);
                        com.Parameters.AddWithValue("@price", TextBox1.Text);
                        com.ExecuteNonQuery();
                        // The name passes through ToScriptString because it is placed inside a
                        // single-quoted script string.
                        Response.Write("<script>alert('" + ToScriptString(DropDownList2.Text) + "data are inserted');</script>");
                    }
                }
            }
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            con.Close();
        }
    }
    private static string ToScriptString(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char ch in value ?? string.Empty)
        {
            if (char.IsLetterOrDigit(ch) || ch == ' ')
                sb.Append(ch);
            else
                sb.Append("\\u").Append(((int)ch).ToString("x4"));
        }
        return sb.ToString();
    }
    public void fn_invgetdept()//Getting DeptName From Department table.
    {
        try
        {
            // The entry form is reset each time the grid view is loaded.
            fn_clear();
            cn.Open();
            // If ins_investigation has any row, the list comes from its distinct dept_disname
            // values; only an empty table falls back to active department names.
            string query = "if exists(select distinct dept_disname from ins_investigation)select distinct dept_disname from ins_investigation else select distinct deptname from department where status='1'";
            sda = new SqlDataAdapter(query,cn);
            sda.Fill(ds2);
            // This fill comes before fn_showgrid's named table, so ds2's first table holds these
            // names and DropDownList3 binds to them.
            DropDownList3.DataSource = ds2;
            DropDownList3.DataBind();

        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            cn.Close();
        }
    }
    public void fn_showgrid()
    {
        try
        {
            fn_invgetdept();
            cn.Open();
            // Fills a table of its own in ds2, apart from the departments fn_invgetdept has just
            // filled, and binds the grid to it.
            string q="select distinct ids,deptname,investigation_name,price from ins_investigation where status='1'";
            sda=new SqlDataAdapter(q,cn);
            sda.Fill(ds2, "ins_investigation");
            GridView1.DataSource=ds2.Tables["ins_investigation"];
            GridView1.DataBind();

        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            cn.Close();
        }
    }
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)//handles gridivew.
    {
        try
        {
            tbl_update.Visible = true;
            // CommandArgument carries the clicked row's index within the grid; a non-numeric
            // argument throws, and its message is written out.
            int index = Convert.ToInt32(e.CommandArgument.ToString());
            cn.Open();

            // The second cell holds the row's id; it is kept in session. ImageButton2_Click later
            // uses it to find the row to update.
            Session["id"] = GridView1.Rows[index].Cells[1].Text;
            Label3.Text = GridView1.Rows[index].Cells[2].Text;
            cmd = new SqlCommand("select * from ins_investigation where deptname=@deptname and ids=@ids", cn);
            // The cell text is HTML-encoded; the stored name is not.
            cmd.Parameters.AddWithValue("@deptname", HttpUtility.HtmlDecode(Label3.Text));
            cmd.Parameters.AddWithValue("@ids", Session["id"]);
            dtrd = cmd.ExecuteReader();
            // The id picks the one row that was clicked, so the labels show its name and price.
            while (dtrd.Read())
            {
                Label4.Text = dtrd["investigation_name"].ToString();
                TextBox4.Text = dtrd["price"].ToString();
            }
        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            cn.Close();
        }
    }

    protected void ImageButton2_Click(object sender, ImageClickEventArgs e)//Updation Event...
    {
        try
        {
            cn.Open();
            // Both the id and the shown name must match; if the row was changed or removed
            // meanwhile, r is 0 and the error text is written.
            SqlCommand cmd = new SqlCommand("update ins_investigation set price=@price where ids=@ids and investigation_name=@investigation_name", cn);
            cmd.Parameters.AddWithValue("@price", TextBox4.Text);
            // Convert.ToString gives an empty string when the session holds no id, and that
            // matches no row.
            cmd.Parameters.AddWithValue("@ids", Convert.ToString(Session["id"]));
            cmd.Parameters.AddWithValue("@investigation_name", Label4.Text);
            r = cmd.ExecuteNonQuery();
            if (r > 0)
            {
                Response.Write("<script>alert('Investigation Updated');</script>");
                tbl_update.Visible = false;
                // The grid stays hidden after the reload below until ImageButton3_Click shows it.
                GridView1.Visible = false;
                // After a successful update cn is closed, and fn_showgrid reloads the department
                // list (through fn_invgetdept) and the grid, so they hold the new price.
                cn.Close();
                // fn_invgetdept opens cn itself, and SqlConnection.Open throws on an already open
                // connection, so the close above must come first; the second Close in finally does
                // nothing on a closed connection.
                fn_showgrid();
            }
            else
            {
                Response.Write("error in updation");
            }

        }
        catch(Exception ex)
        {
            Response.Write(ex.Message);
        }
        finally
        {
            cn.Close();
        }
    }

    /// <summary>
    /// Cancels an edit by hiding the update panel and showing the grid again.
    /// </summary>
    protected void ImageButton3_Click(object sender, ImageClickEventArgs e)
    {
        tbl_update.Visible = false;
        GridView1.Visible = true;
    }
    /// <summary>
    /// Rebuilds DropDownList3 and the grid from the database on each selection change.
    /// </summary>
    protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
    {
        fn_showgrid();
    }
    /// <summary>
    /// Shows the department selector again and blanks the investigation choice, price and message.
    /// </summary>
    public void fn_clear()
    {
        td_text3.Visible = true;
        DropDownList1.Visible = true;
        LinkButton1.Visible = true;
        DropDownList2.Text = "";
        TextBox1.Text = "";
        Label1.Text = "";
    }

    /// <summary>
    /// Clears the form and DropDownList3, then switches to the new-entry table.
    /// </summary>
    protected void LinkButton4_Click(object sender, EventArgs e)
    {
        fn_clear();
        DropDownList3.Text="";
        tr_exist.Visible=false;
        tbl_new.Visible=true;
    }
    /// <summary>
    /// Does what fn_clear does and switches to the new-entry table, but leaves DropDownList3 as it
    /// is.
    /// </summary>
    protected void LinkButton3_Click(object sender, EventArgs e)
    {
        td_text3.Visible = true;
        DropDownList1.Visible = true;
        LinkButton1.Visible = true;
        DropDownList2.Text = "";
        TextBox1.Text = "";
        Label1.Text = "";
        tr_exist.Visible = false;
        tbl_new.Visible = true;
    }
}
