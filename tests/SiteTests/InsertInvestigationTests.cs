/*
 * Checks insert_investigation.aspx for hospital 1 through Browser. Each test signs in anew with
 * Browser.SignedIn, which posts Button1 on AccountDeptUserid.aspx, and Page asserts that this
 * lands here. The tests rely on seeded data: the departments Biochemistry, Haematology and
 * Radiology; rates for Blood Sugar and Lipid Profile (350) under Biochemistry; ESR under
 * Haematology; and none under Radiology. SaveInNewDepartment walks the new-department path, and
 * Unique gives each department a random suffix, so A6 to A8 each work in a department of their
 * own.
 */
using Xunit;

namespace SiteTests;

/// <summary>The administrator's page, insert_investigation.aspx, signed in as hospital 1.</summary>
public class InsertInvestigationTests
{
    /// <summary>
    /// For example "Cardiology 3fa2c1": six hex digits of a new Guid keep departments apart across
    /// tests and across runs on the same database.
    /// </summary>
    static string Unique(string name) => name + " " + Guid.NewGuid().ToString("N")[..6];

    static async Task<Browser> Page()
    {
        var browser = await Browser.SignedIn();
        // Stops a test early when signing in lands on any other page.
        Assert.EndsWith("insert_investigation.aspx", browser.Page);
        return browser;
    }

    /// <summary>A new department with one typed investigation, saved through LinkButton1 and LinkButton2.</summary>
    static async Task<Browser> SaveInNewDepartment(string department, string investigation, string price)
    {
        var browser = await Page();
        await browser.PostBack("LinkButton1");
        // TextBox3 is set after LinkButton1's postback, because every response rebuilds Fields and
        // would drop a value set before it.
        browser.Fields["TextBox3"] = department;
        await browser.PostBack("LinkButton2");
        // LinkButton2's response carries TextBox1 and TextBox2, where a typed investigation name
        // and its price go.
        browser.Fields["TextBox1"] = investigation;
        browser.Fields["TextBox2"] = price;
        await browser.ClickImage("ImageButton1");
        return browser;
    }

    [Fact]
    public async Task A1_NoSessionRedirectsToSignInWhichOpensThePage()
    {
        var browser = new Browser();
        await browser.Open("insert_investigation.aspx");
        // HttpClient follows the redirect, and Page records the sign-in page, so Button1 is posted
        // there.
        Assert.EndsWith("AccountDeptUserid.aspx", browser.Page);
        await browser.Post("Button1", "Sign in");
        Assert.EndsWith("insert_investigation.aspx", browser.Page);
        Assert.True(browser.Shows("DropDownList1"));
    }

    [Fact]
    public async Task A2_FirstLoadListsTheHospitalsDepartments()
    {
        var browser = await Page();
        Assert.Equal(["Select Department", "Biochemistry", "Haematology", "Radiology"], browser.Texts("DropDownList1"));
        Assert.Equal(["Select Department"], browser.Texts("DropDownList2"));
        Assert.True(browser.Shows("DropDownList3"));
    }

    [Fact]
    public async Task A3_PickingADepartmentOffersItsRatesAndShowsItsInvestigations()
    {
        var browser = await Page();
        await browser.Select("DropDownList1", "Biochemistry");
        Assert.Equal(["Select Investigation Name", "Blood Sugar", "Lipid Profile"], browser.Texts("DropDownList2"));

        await browser.Select("DropDownList1", "Radiology");
        // Radiology has no rates, so the page shows this message and a TextBox1 for a typed name
        // instead of DropDownList2.
        Assert.Contains("Record Not Found.Please Provide All Inforation.", browser.Html);
        Assert.True(browser.Shows("TextBox1"));
        Assert.False(browser.Shows("DropDownList2"));

        await browser.Select("DropDownList1", "Select Department");
        Assert.Contains("alert('Please Select The Department')", browser.Html);
    }

    [Fact]
    public async Task A4_PickingANameShowsTheGovernmentRate()
    {
        var browser = await Page();
        await browser.Select("DropDownList1", "Biochemistry");
        await browser.Select("DropDownList2", "Lipid Profile");
        Assert.Contains("(Govt. Approved Rate Rs. 350 )", browser.Html);
    }

    [Fact]
    public async Task A5_SaveInsertsOnceAndRejectsARepeatOrABadPrice()
    {
        var browser = await Page();
        await browser.Select("DropDownList1", "Haematology");
        await browser.Select("DropDownList2", "ESR");
        // A price that is not a number is refused with this message.
        browser.Fields["TextBox2"] = "abc";
        await browser.ClickImage("ImageButton1");
        Assert.Contains("Please Provide All Information Properly", browser.Html);

        browser.Fields["TextBox2"] = "75";
        await browser.ClickImage("ImageButton1");
        Assert.Contains("Insertion Successfully Done", browser.Html);

        // Picking Haematology again shows the saved ESR at 75 in the grid. Picking ESR again then
        // makes the save with 80 report the stored 75.
        await browser.Select("DropDownList1", "Haematology");
        Assert.Contains("<td>ESR</td><td>75</td>", browser.Html);
        await browser.Select("DropDownList2", "ESR");
        browser.Fields["TextBox2"] = "80";
        await browser.ClickImage("ImageButton1");
        Assert.Contains("This Investigation Name Is Already Exist Under This Department.The Amount Of This Test Is rs.75", browser.Html);
    }

    [Fact]
    public async Task A6_NewDepartmentIsSavedAndListedOnTheNextVisit()
    {
        string department = Unique("Cardiology");
        var browser = await SaveInNewDepartment(department, "ECG", "200");
        Assert.Contains("Insertion Successfully Done", browser.Html);
        browser = await Page();
        Assert.Contains(department, browser.Texts("DropDownList3"));
    }

    [Fact]
    public async Task A7_ExistingDepartmentShowsItsInvestigationsAndTakesANewOne()
    {
        string department = Unique("Neurology");
        await SaveInNewDepartment(department, "EEG", "500");
        var browser = await Page();
        await browser.Select("DropDownList3", department);
        Assert.Contains("<td>EEG</td><td>500</td>", browser.Html);
        await browser.PostBack("LinkButton2");
        browser.Fields["TextBox1"] = "EMG";
        browser.Fields["TextBox2"] = "650";
        await browser.ClickImage("ImageButton1");
        Assert.Contains("Insertion Successfully Done", browser.Html);
        browser = await Page();
        await browser.Select("DropDownList3", department);
        Assert.Contains("<td>EMG</td><td>650</td>", browser.Html);
    }

    [Fact]
    public async Task A8_GridRowEditsThePriceOrCancels()
    {
        string department = Unique("Pathology");
        await SaveInNewDepartment(department, "Biopsy", "900");
        var browser = await Page();
        await browser.Select("DropDownList3", department);
        // The first __doPostBack target naming GridView1 is the edit link of the department's only
        // row, Biopsy. It is reused after the page is reopened, since the grid lists the same
        // single row.
        string edit = System.Text.RegularExpressions.Regex.Match(browser.Html, @"__doPostBack\(&#39;(GridView1[^&]+)&#39;").Groups[1].Value;
        await browser.PostBack(edit);
        Assert.True(browser.Shows("tbl_update"));
        Assert.Equal("900", browser.Fields["TextBox4"]);
        // ImageButton3 closes the update table, and the price checked at the end is the one that
        // ImageButton2 saves.
        await browser.ClickImage("ImageButton3");
        Assert.False(browser.Shows("tbl_update"));

        browser = await Page();
        await browser.Select("DropDownList3", department);
        await browser.PostBack(edit);
        browser.Fields["TextBox4"] = "950";
        await browser.ClickImage("ImageButton2");
        Assert.Contains("alert('Update Successfully Done')", browser.Html);
        browser = await Page();
        await browser.Select("DropDownList3", department);
        Assert.Contains("<td>Biopsy</td><td>950</td>", browser.Html);
    }

    [Fact]
    public async Task A9_LinkButton4PutsThePageBackAndLinkButton3ShowsIt()
    {
        var browser = await Page();
        await browser.PostBack("LinkButton3");
        Assert.True(browser.Shows("LinkButton4"));
        await browser.PostBack("LinkButton1");
        Assert.False(browser.Shows("DropDownList1"));
        await browser.PostBack("LinkButton4");
        Assert.True(browser.Shows("DropDownList1"));
        Assert.False(browser.Shows("LinkButton4"));
        // Coming back through LinkButton4 leaves DropDownList2 with only its prompt, as on a first
        // load (A2).
        Assert.Equal(["Select Department"], browser.Texts("DropDownList2"));
    }
}
