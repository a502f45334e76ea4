/*
 * Records priced investigations, meaning tests a hospital department offers, for the hospital
 * whose id is in Session["hid"], and lets the user change a saved price. On first load it fills
 * DropDownList1 with the hospital's departments, caches the administrator's country, state and
 * district in ViewState, and fills DropDownList3 with departments already used for investigations.
 * Picking a department copies its name into TextBox3. It also loads reference names and rates from
 * invest_all, and grid() shows the hospital's saved rows in GridView1. ImageButton1_Click inserts
 * the entry unless the name is already saved under that department. The grid's "update1" command
 * copies a row into the edit panel, where ImageButton2_Click saves a new price and
 * ImageButton3_Click discards it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
public partial class Insert_investigation : System.Web.UI.Page
{

    /// <summary>
    /// Set only by the two department dropdown handlers, just before they call grid(), which
    /// filters on it. A new page instance serves each request, so the value is empty on any later
    /// postback.
    /// </summary>
    string dept = "";
    protected void Page_Load(object sender, EventArgs e)
    {
        // Every query on the page filters by this hospital id, so a request without it is
        // redirected and the rest of the load is skipped.
        if (Session["hid"] == null)
        {
            Response.Redirect("AccountDeptUserid.aspx");
            return;
        }
        tr_exist.Visible = false;
        // The initial layout and lists are built only on the first request. Postbacks keep control
        // state from view state, and rerunning the Insert calls here would stack extra placeholder
        // items.
        if (!Page.IsPostBack)
        {

            tbl_update.Visible = false;
            LinkButton4.Visible = false;
            DropDownList3.Visible = false;
            td_text3.Visible = false;
            LinkButton2.Visible = false;
            DropDownList2.Visible = true;
            // DropDownList2 holds only this placeholder until DropDownList1_SelectedIndexChanged
            // binds investigation names into it.
            DropDownList2.Items.Insert(0, "Select Department");
            TextBox1.Visible = false;
            tbl_new.Visible = true;
            Label1.Text = "";
            // Order matters: DropDownList3 is hidden above, and fill_invest_dept then makes it
            // visible again in both of its branches.
            fill_dept();
            details_hos();
            fill_invest_dept();
        }
    }
    /// <summary>
    /// Stores the administrator row's location fields in ViewState, which persists across
    /// postbacks, for ImageButton1_Click to put into the insert. If no row matches, the keys stay
    /// unset and the later ToString call on them throws inside ImageButton1_Click's try, so its
    /// message ends up in Label1.
    /// </summary>
    private void details_hos()
    {
        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            try
            {
                con.Open();
                SqlCommand cmd = null;
                // A hid that is not numeric makes Convert.ToInt32 throw a FormatException, which
                // the catch below shows in Label1.
                String selCmd1 = "select * from administrator where hid='" + Convert.ToInt32(Session["hid"].ToString()) + "'";
                cmd = new SqlCommand(selCmd1, con);
                SqlDataAdapter sda = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();
                sda.Fill(ds);
                // Only the first matching row is read; any further administrator rows for the same
                // hid are ignored.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    ViewState["country"] = ds.Tables[0].Rows[0]["country"].ToString();
                    ViewState["state"] = ds.Tables[0].Rows[0]["state"].ToString();
                    ViewState["district"] = ds.Tables[0].Rows[0]["district"].ToString();



                }
            }
            catch (Exception ex)
            { Label1.Text = ex.Message.ToString(); }

            finally
            {
                con.Close();
                con.Dispose();
            }
        }
    }
    /// <summary>
    /// Saves one investigation with its price for the department in TextBox3. The department is
    /// also added to tbl_invest_dept the first time it is used. deptListed = 1 means that
    /// department is already listed. nameExists = 1 means the investigation name already exists
    /// there, and existingRow is that row's index, used to show its price.
    /// </summary>
    protected void ImageButton1_Click(object sender, ImageClickEventArgs e)
    {
        Int32 deptListed = 0;
        Int32 nameExists = 0;
        Int32 existingRow = 0;
        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            try
            {
                con.Open();
                SqlCommand cmd = null;
                SqlDataAdapter sda = null;
                DataSet ds = null;


                // Lists the departments this hospital has already used. They are compared with
                // TextBox3 in memory below to decide whether a new tbl_invest_dept row is needed.
                String selCmd1 = "select invst_dept from tbl_invest_dept where hid='" + Convert.ToInt32(Session["hid"].ToString()) + "'";

                // The rows returned here are scanned below for the typed name. That check uses C#
                // string equality, which is ordinal and case-sensitive, so "Blood Sugar" and
                // "blood sugar" count as different names.
                String selCmd = "select price,investigate_name from investigate_details where deptname=@deptname and hid='" + Convert.ToInt32(Session["hid"].ToString()) + "'";
                Int32 hid = Convert.ToInt32(Session["hid"].ToString());
                string deptName = TextBox3.Text;
                string investName = TextBox1.Text;
                string country = ViewState["country"].ToString();
                string state = ViewState["state"].ToString();
                string district = ViewState["district"].ToString();
                // Runs before any query. An empty or non-numeric price throws a FormatException
                // whose message the catch matches, so nothing is inserted. The ViewState reads
                // just above also throw if details_hos found no row.
                float price = Convert.ToSingle(TextBox2.Text);
                // Department, name, location and price are bound as parameters. The location
                // columns receive the ViewState strings cached by details_hos.
                String insCmd = "insert into investigate_details(hid,deptname,investigate_name,countid,stateid,distid,price) values('" + hid + "',@deptname,@investigate_name,@countid,@stateid,@distid,@price)";
                cmd = new SqlCommand(selCmd1, con);
                sda = new SqlDataAdapter(cmd);

                ds = new DataSet();
                sda.Fill(ds);

                // An empty result leaves deptListed at 0, so the first saved investigation of any
                // department also creates its tbl_invest_dept row.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        // The match is exact, so "ENT " with a trailing space does not equal "ENT"
                        // and would add a second department entry.
                        if (TextBox3.Text == ds.Tables[0].Rows[i]["invst_dept"].ToString())
                        {
                            deptListed = 1;
                            break;

                        }

                    }
                }
               



                // ds is replaced here, and from now on it holds the department's investigations.
                // existingRow indexes these rows.
                cmd = new SqlCommand(selCmd, con);
                cmd.Parameters.AddWithValue("@deptname", deptName);
                sda = new SqlDataAdapter(cmd);
                ds = new DataSet();
                sda.Fill(ds);

                if (ds.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i <= ds.Tables[0].Rows.Count - 1; i++)
                    {
                        if (TextBox1.Text == ds.Tables[0].Rows[i]["investigate_name"].ToString())
                        {
                            nameExists = 1;
                            existingRow = i;
                           
                            break;

                        }
                    }
                }
                // When the name is found, both tables stay untouched; the form is cleared and the
                // saved price is reported instead.
                if (nameExists == 1)
                {
                    DropDownList2.Items.Clear();
                    DropDownList2.Items.Insert(0, "Select Department");
                   
                    DropDownList1.SelectedIndex = 0;
                    TextBox3.Text = "";
                    TextBox1.Text = "";
                    TextBox2.Text = "";
                    Label2.Text = "0";
                    // existingRow indexes the same DataSet that the duplicate loop scanned, so the
                    // price shown belongs to the matching row.
                    Label1.Text = "This Investigation Name Is Already Exist Under This Department.The Amount Of This Test Is rs." + ds.Tables[0].Rows[existingRow]["price"].ToString();
                    // The key "GrtAlert" is shared with other handlers, and RegisterStartupScript
                    // keeps only the first script registered per type and key in a request.
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "GrtAlert", "<script language=javascript>alert('This Investigation Name Is Already Exist Under This Department..');</script>");
                }
                else
                {
                    // The investigation row and the department row are written by two separate
                    // commands. If the second one affects no rows, the first stays saved while the
                    // failure text is shown.
                    cmd = new SqlCommand(insCmd, con);
                    cmd.Parameters.AddWithValue("@deptname", deptName);
                    cmd.Parameters.AddWithValue("@investigate_name", investName);
                    cmd.Parameters.AddWithValue("@countid", country);
                    cmd.Parameters.AddWithValue("@stateid", state);
                    cmd.Parameters.AddWithValue("@distid", district);
                    cmd.Parameters.AddWithValue("@price", price);
                    Int32 rowsaffected = cmd.ExecuteNonQuery();
                    if (rowsaffected > 0)
                    {
                        // Only an unlisted department gets a tbl_invest_dept row. DropDownList3 is
                        // filled only on a fresh load, so the new department appears there on the
                        // next first request.
                        if (deptListed == 0)
                        {
                            insCmd = "insert into tbl_invest_dept(hid,invst_dept)values('" + Convert.ToInt32(Session["hid"].ToString()) + "',@invst_dept)";
                            cmd = new SqlCommand(insCmd, con);
                            cmd.Parameters.AddWithValue("@invst_dept", TextBox3.Text);
                            Int32 aff = cmd.ExecuteNonQuery();
                            if (aff > 0)
                            {
                                td_text3.Visible = false;
                                LinkButton2.Visible = false;
                                DropDownList2.Visible = true;
                                DropDownList2.Items.Insert(0, "Select Department");
                                TextBox1.Visible = false;
                                tbl_new.Visible = true;
                                Label1.Text = "";
                                // Rebinding DropDownList1 and then setting index 0 below returns
                                // it to the placeholder, which DropDownList1_SelectedIndexChanged
                                // treats as no selection.
                                fill_dept();
                                details_hos();
                                // Clearing after the Insert above leaves DropDownList2 with
                                // exactly one placeholder item.
                                DropDownList2.Items.Clear();
                                DropDownList2.Items.Insert(0, "Select Department");
                               
                                DropDownList1.SelectedIndex = 0;
                                TextBox3.Text = "";
                                TextBox1.Text = "";
                                TextBox2.Text = "";
                                LinkButton4.Visible = false;
                                Label1.Text = "Insertion Successfully Done";

                            }
                            else
                            {
                                td_text3.Visible = false;
                                LinkButton2.Visible = false;
                                DropDownList2.Visible = true;
                                // No Clear follows this Insert, so the placeholder is added on top
                                // of the items DropDownList2 already holds.
                                DropDownList2.Items.Insert(0, "Select Department");
                                TextBox1.Visible = false;
                                tbl_new.Visible = true;
                                Label1.Text = "";
                                fill_dept();
                                details_hos();
                               
                                DropDownList1.SelectedIndex = 0;
                                TextBox3.Text = "";
                                TextBox1.Text = "";
                                TextBox2.Text = "";

                                // This text appears only when the department insert affects no
                                // rows; the investigation row inserted just before remains.
                                Label1.Text = "Process Faild.Try Again Later. ";

                            }
                        }
                        else
                        {
                            td_text3.Visible = false;
                            LinkButton2.Visible = false;
                            DropDownList2.Visible = true;
                            DropDownList2.Items.Insert(0, "Select Department");
                            TextBox1.Visible = false;
                            tbl_new.Visible = true;
                            Label1.Text = "";
                            fill_dept();
                            details_hos();
                            DropDownList2.Items.Clear();
                            DropDownList2.Items.Insert(0, "Select Department");
                            DropDownList1.SelectedIndex = 0;
                            TextBox3.Text = "";
                            TextBox1.Text = "";
                            TextBox2.Text = "";
                            LinkButton4.Visible = false;
                            Label1.Text = "Insertion Successfully Done";

                        }
                    }
                    else
                    {

                        // Reached when the investigation insert affects no rows. Neither table has
                        // changed, but the typed values are still cleared.
                        DropDownList1.SelectedIndex = 0;
                        TextBox3.Text = "";
                        TextBox1.Text = "";
                        TextBox2.Text = "";

                        Label1.Text = "Process Faild.Try Again Later. ";

                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure in the method ends here. The format message comes from
                // Convert.ToSingle on the price or Convert.ToInt32 on the hid, and it is swapped
                // for a plain instruction.
                Label1.Text = ex.Message.ToString();
                if (Label1.Text == "Input string was not in a correct format.")
                {
                    Label1.Text = "Please Provide All Information Properly";
                    // Clearing the grid's controls only empties what this response renders;
                    // GridView1 is not rebound.
                    GridView1.Controls.Clear();

                }

            }
            finally
            {
                con.Close();
                con.Dispose();
            }
        }
    }
    /// <summary>
    /// Binds this hospital's department names to DropDownList1 in alphabetical order. The
    /// placeholder goes at index 0, which the selection handler uses as its no-selection test. A
    /// failure leaves the list unchanged and shows no message, because the catch discards the
    /// exception text.
    /// </summary>
    private void fill_dept()
    {
        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            try
            {
                con.Open();
                String selCmd = "select deptname from dept where hid=" + Convert.ToInt32(Session["hid"].ToString()) + " order by deptname";
                SqlCommand cmd = new SqlCommand(selCmd, con);
                cmd.CommandType = CommandType.Text;
                SqlDataAdapter da = new SqlDataAdapter();
                DataSet ds = new DataSet();
                da.SelectCommand = cmd;
                da.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DropDownList1.Visible = true;
                    DropDownList1.DataSource = ds;
                    DropDownList1.DataBind();
                    DropDownList1.Items.Insert(0, "Select Department");

                }
                else
                {
                    Label1.Text = "No Department Found In This Hospital";
                    DropDownList1.Items.Clear();
                    // With no departments, this single item sits at index 0, the same index the
                    // selection handler rejects.
                    DropDownList1.Items.Insert(0, "No Department");
                }
            }
            catch (Exception se)
            { se.Message.ToString(); }
            finally
            {
                con.Close();
            }
        }
    }
    /// <summary>
    /// Sets up entry for the chosen department. It copies the name into TextBox3, which
    /// ImageButton1_Click saves and DropDownList2_SelectedIndexChanged queries by. It offers
    /// reference names from invest_all in DropDownList2, or a free-text TextBox1 when there are
    /// none, and shows the hospital's saved rows via grid().
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
       
        // Index 0 is the placeholder inserted by fill_dept, so choosing it clears the messages and
        // grid and stops.
        if (DropDownList1.SelectedIndex == 0)
        {
           Page.ClientScript.RegisterStartupScript(this.GetType(), "GrtAlert", "<script language=javascript>alert('Please Select The Department');</script>");
            Label1.Text = "";
            Label2.Text = "";
            GridView1.Controls.Clear();
            return;
        }
     // Must be assigned before either grid() call below, because grid() filters on this field.
     dept = DropDownList1.SelectedItem.ToString();
        string CS = common.connect();
        using (SqlConnection con = new SqlConnection(CS))
        {

            try
            {
                con.Open();
                SqlCommand cmd = null;

                // invest_all is filtered by department name only, with no hid condition.
                String selCmd1 = "select * from invest_all where dept=@dept";
                cmd = new SqlCommand(selCmd1, con);
                cmd.Parameters.AddWithValue("@dept", DropDownList1.SelectedItem.ToString());
                SqlDataAdapter sda = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();
                sda.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    LinkButton4.Visible = true;
                    // DropDownList2 has no child controls to clear. Its items come from the
                    // DataBind just below.
                    DropDownList2.Controls.Clear();
                    DropDownList2.Visible = true;
                    DropDownList2.DataSource = ds;
                    DropDownList2.DataBind();
                    // DropDownList2_SelectedIndexChanged does not check for this placeholder.
                    // Choosing it runs a lookup for the placeholder text itself, which normally
                    // ends in "Record Not Found".
                    DropDownList2.Items.Insert(0, "Select Investigation Name");
                    TextBox3.Text = DropDownList1.SelectedItem.ToString();
                    grid();
                    
                }
                else
                {
                    // grid() still runs, so saved rows for the department are listed even when no
                    // reference names exist.
                    grid();
                    DropDownList2.Controls.Clear();
                    TextBox1.Visible = true;
                    DropDownList2.Visible = false;
                    TextBox1.Text = "";
                    TextBox3.Text = DropDownList1.SelectedItem.ToString();
                    Label2.Text = "Record Not Found.Please Provide All Inforation.";

                }

            }
            catch (Exception se)
            { se.Message.ToString(); }
            finally
            {
                con.Close();
            }
        }
    }
    protected void LinkButton2_Click(object sender, EventArgs e)
    {
        DropDownList1.Visible = true;
    }
    /// <summary>
    /// Switches to typing a department into TextBox3 (td_text3) instead of choosing one. TextBox3
    /// is emptied so the previously chosen department is not saved by mistake.
    /// </summary>
    protected void LinkButton1_Click(object sender, EventArgs e)
    {
        LinkButton4.Visible = true;
        DropDownList3.Visible = false;
        td_text3.Visible = true;
        LinkButton2.Visible = true;
        DropDownList1.Visible = false;
        DropDownList2.Visible = false;
        LinkButton1.Visible = false;
        tbl_new.Visible=false;
        TextBox3.Text = "";
        GridView1.Controls.Clear();
    }
    /// <summary>
    /// Looks up the chosen reference name under the department in TextBox3 and shows its reference
    /// rate in Label2. It also copies the name into TextBox1, which is the value ImageButton1_Click
    /// saves. It relies on TextBox3 having been set by DropDownList1_SelectedIndexChanged.
    /// </summary>
    protected void DropDownList2_SelectedIndexChanged(object sender, EventArgs e)
    {


        string CS = common.connect();
        using (SqlConnection con = new SqlConnection(CS))
        {

            try
            {
                con.Open();
                SqlCommand cmd = null;

                String selCmd = "select * from invest_all where dept=@dept and invest_name=@invest_name";

                cmd = new SqlCommand(selCmd, con);
                cmd.Parameters.AddWithValue("@dept", TextBox3.Text);
                cmd.Parameters.AddWithValue("@invest_name", DropDownList2.SelectedItem.ToString());
                SqlDataAdapter sda = new SqlDataAdapter(cmd);

                DataSet ds = new DataSet();
                sda.Fill(ds);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    TextBox1.Text = DropDownList2.SelectedItem.ToString();
                    // Only the first matching row's price is shown, as a hint; the price that gets
                    // saved is whatever is typed into TextBox2.
                    Label2.Text = "(Govt. Approved Rate Rs. " + ds.Tables[0].Rows[0]["price"].ToString() + " )";
                }
                else
                {
                    Label2.Text = "Record Not Found";

                }

            }
            catch (Exception se)
            { se.Message.ToString(); }
            finally
            {
                con.Close();
            }
        }




    }
    /// <summary>
    /// Swaps the reference-name list for the free-text TextBox1, emptied, so a name not in
    /// invest_all can be entered.
    /// </summary>
    protected void LinkButton2_Click1(object sender, EventArgs e)
    {
        Label2.Text = "";
        LinkButton2.Visible = false;
        tbl_new.Visible = true;
        LinkButton1.Visible = true;
        DropDownList2.Visible = false;
        TextBox1.Visible = true;
        TextBox1.Text = "";
    }
    protected void LinkButton3_Click(object sender, EventArgs e)
    {
        LinkButton4.Visible = true;
    }
    /// <summary>
    /// Lists each department this hospital has used, once thanks to distinct, in DropDownList3.
    /// Both branches leave the list visible, which overrides the hiding done earlier in Page_Load.
    /// </summary>
    private void fill_invest_dept()
    {
        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            try
            {

                string selCmd = "select distinct invst_dept from tbl_invest_dept where hid=" + Convert.ToInt32(Session["hid"].ToString()) + " ";
                con.Open();

                DataSet ds = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter(selCmd, con);
                // The result table is named "dept" so the lines below can reach it by name.
                da.Fill(ds, "dept");
                if (ds.Tables["dept"].Rows.Count > 0)
                {
                    DropDownList3.Visible = true;
                    DropDownList3.DataSource = ds.Tables["dept"];
                    DropDownList3.DataBind();
                    DropDownList3.Items.Insert(0, "Select Department");
                }
                else
                {
                    DropDownList3.Visible = true;
                    // Without rows no DataBind runs, so the list holds only this item at index 0.
                    DropDownList3.Items.Insert(0, "No Department");
                }
            }
            catch (Exception se)
            { se.Message.ToString(); }
            finally
            {
                con.Close();
            }
        }
    }
    /// <summary>
    /// Binds this hospital's saved investigations for the department in the dept field to
    /// GridView1. dept is empty unless a dropdown handler set it earlier in the same request. In
    /// that case the filter matches only rows whose deptname is empty.
    /// </summary>
    private void grid()
    {

        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            try
            {
                con.Open();



                String selCmd = "select * from investigate_details where deptname=@deptname and hid=" + Convert.ToInt32(Session["hid"].ToString()) + " order by deptname ";

                DataSet records = new DataSet();
                SqlDataAdapter da = new SqlDataAdapter(selCmd, con);
                // The department comes from the dept field, not from TextBox3, so callers must
                // assign dept before calling.
                da.SelectCommand.Parameters.AddWithValue("@deptname", dept);
                da.Fill(records, "dept");

                if (records.Tables["dept"].Rows.Count > 0)
                {
                    // GridView1_RowCommand reads cells 0, 1 and 2 of these rows as department,
                    // investigation name and price, and ImageButton2_Click uses those values to
                    // find the row to update.
                    GridView1.DataSource = records.Tables["dept"];
                    GridView1.DataBind();
                }
                else
                {
                    GridView1.Controls.Clear();
                    Label1.Visible = true;
                    // Setting Visible here keeps the message shown even if Label1 was hidden
                    // elsewhere.
                    Label1.Text = "No Record Found";
                }


            }
            catch (Exception ex)
            { ex.Message.ToString(); }
            finally
            {
                con.Close();
            }

        }
    }
    /// <summary>
    /// Reuses a department from DropDownList3. It sets dept before grid(), puts the name in
    /// TextBox3, and switches to free-text entry. There is no index-0 check, so choosing "Select
    /// Department" puts that text into TextBox3 as the department.
    /// </summary>
    protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
    {
        LinkButton4.Visible = true;
        dept = DropDownList3.SelectedItem.ToString();
        TextBox3.Text = DropDownList3.SelectedItem.ToString();
        TextBox1.Visible = true;
        grid();
        DropDownList3.Visible = false;
        td_text3.Visible = true;
        LinkButton2.Visible = true;
        DropDownList1.Visible = false;
        DropDownList2.Visible = false;
        LinkButton1.Visible = false;
        tbl_new.Visible = false;
    }
    /// <summary>
    /// Returns to choosing a department from DropDownList1. It reloads the departments and the
    /// location values, leaves DropDownList2 with a single placeholder, and empties the rendered
    /// grid.
    /// </summary>
    protected void LinkButton4_Click(object sender, EventArgs e)
    {
        DropDownList3.Visible = false;
        td_text3.Visible = false;
        LinkButton2.Visible = false;
        LinkButton1.Visible = true;
        DropDownList2.Visible = true;
        DropDownList2.Items.Clear();
        DropDownList2.Items.Insert(0, "Select Department");
        TextBox1.Visible = false;
        tbl_new.Visible = true;
        Label1.Text = "";
        fill_dept();
        details_hos();
        GridView1.Controls.Clear();
        LinkButton4.Visible = false;
    }
    /// <summary>
    /// Saves the edited price for the row copied by GridView1_RowCommand. The row is matched on
    /// hid, department and name. For example, a cell holding "X &amp;amp; Y" is decoded to "X &amp;
    /// Y" so it equals the stored name.
    /// </summary>
    protected void ImageButton2_Click(object sender, ImageClickEventArgs e)
    {

        string CS = common.connect();

        using (SqlConnection con = new SqlConnection(CS))
        {
            SqlCommand cmd = null;
            try
            {
                con.Open();
                String selCmd = "update investigate_details set price=@price  where hid='" + Convert.ToInt32(Session["hid"].ToString()) + "' and deptname=@deptname and investigate_name=@investigate_name";
                cmd = new SqlCommand(selCmd, con);
                // The price is sent as the TextBox4 string, unlike ImageButton1_Click, which
                // converts it first. Text the server cannot convert to the column's type raises an
                // error that the catch puts in Label1.
                cmd.Parameters.AddWithValue("@price", TextBox4.Text);
                cmd.Parameters.AddWithValue("@deptname", HttpUtility.HtmlDecode(Label3.Text));
                cmd.Parameters.AddWithValue("@investigate_name", HttpUtility.HtmlDecode(Label4.Text));
                int result = cmd.ExecuteNonQuery();
                // A result of zero means no row had that hid, department and name, so nothing
                // changed.
                if (result != 0)
                {
                    tbl_update.Visible = false;
                    Label3.Text = "";
                    Label4.Text = "";
                    TextBox4.Text = "";
                    // Only the form is reset; GridView1 is not rebound, so the old price stays on
                    // screen until the grid is loaded again.
                    DropDownList1.SelectedIndex = 0;
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "GrtAlert", "<script language=javascript>alert('Update Successfully Done');</script>");
                }
                else
                {
                    tbl_update.Visible = false;
                    DropDownList1.SelectedIndex = 0;
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "GrtAlert", "<script language=javascript>alert('Update Faild');</script>");
                }

            }
            catch (Exception err)
            { Label1.Text = err.Message.ToString(); }
            finally
            { con.Close(); }
        }
    }
    /// <summary>
    /// Only the "update1" command is handled; any other command name leaves the page unchanged.
    /// </summary>
    protected void GridView1_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "update1")
        {

            tbl_update.Visible = true;
            int index = -1;
            // The command must come from a LinkButton inside a grid row; any other source control
            // makes this cast throw.
            GridViewRow selectedRow = (GridViewRow)((LinkButton)e.CommandSource).NamingContainer;
            // RowIndex is the row's position among the rows GridView1 currently renders, which is
            // the index GridView1.Rows uses below.
            index = selectedRow.RowIndex;
            TableCell Cell1 = GridView1.Rows[index].Cells[0];
            TableCell Cell2 = GridView1.Rows[index].Cells[1];
            TableCell Cell3 = GridView1.Rows[index].Cells[2];


            // Cell.Text of a bound field holds HTML-encoded text. ImageButton2_Click decodes the
            // names before the UPDATE compares them with the stored values.
            Label3.Text = Cell1.Text;
            Label4.Text = Cell2.Text;
            TextBox4.Text = Cell3.Text;
        }
    }
    /// <summary>
    /// Cancels an edit: the panel is hidden and its fields are cleared, and no database call is
    /// made.
    /// </summary>
    protected void ImageButton3_Click(object sender, ImageClickEventArgs e)
    {
        tbl_update.Visible = false;
        Label3.Text = "";
        Label4.Text = "";
        TextBox4.Text = "";
    }
}
