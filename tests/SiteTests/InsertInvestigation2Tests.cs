/*
 * Checks Insert_investigation.2.aspx through Browser against seeded data: departments including
 * Microbiology, the investigation names Blood Sugar, Lipid Profile and Urine Culture, a stored
 * price of 350 for Lipid Profile and none for Urine Culture. Every test opens the page anew.
 * AddDepartment creates a department with a random suffix, and Save picks a name, then sets the
 * department and price and clicks ImageButton1, so the entries a test saves belong to its own
 * departments. Viewing saved entries goes through LinkButton2, and editing a price goes through a
 * GridView1 row's change$ argument.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace SiteTests;

/// <summary>The second page of the same name, Insert_investigation.2.aspx; it needs no session.</summary>
public class InsertInvestigation2Tests
{
    static async Task<Browser> Page()
    {
        var browser = new Browser();
        await browser.Open("Insert_investigation.2.aspx");
        return browser;
    }

    /// <summary>Adds a department of its own through TextBox3 and LinkButton1.</summary>
    static async Task<string> AddDepartment(string name)
    {
        // Six hex digits of a new Guid, as in "Oncology 3fa2c1", keep names apart across tests and
        // across runs on the same database.
        name += " " + Guid.NewGuid().ToString("N")[..6];
        var browser = await Page();
        browser.Fields["TextBox3"] = name;
        await browser.PostBack("LinkButton1");
        return name;
    }

    /// <summary>Saves a department, a name picked in DropDownList2 and its price through ImageButton1.</summary>
    static async Task<Browser> Save(string department, string investigation, string price = null)
    {
        var browser = await Page();
        // The name is picked first because its postback refills TextBox1 with the stored price and
        // rebuilds Fields, which would drop a department or price set before it.
        await browser.Select("DropDownList2", investigation);
        browser.Fields["DropDownList1"] = department;
        // Without a price, TextBox1 keeps what the page filled in: 350 for Lipid Profile, empty
        // for Urine Culture.
        if (price != null) browser.Fields["TextBox1"] = price;
        await browser.ClickImage("ImageButton1");
        return browser;
    }

    [Fact]
    public async Task B1_FirstLoadListsActiveDepartmentsAndInvestigations()
    {
        var browser = await Page();
        Assert.Contains("Microbiology", browser.Texts("DropDownList1"));
        Assert.DoesNotContain("", browser.Texts("DropDownList1"));
        Assert.Equal(["Blood Sugar", "Lipid Profile", "Urine Culture"], browser.Texts("DropDownList2"));
        Assert.False(browser.Shows("tr_exist"));
        Assert.False(browser.Shows("tbl_update"));
    }

    [Fact]
    public async Task B2_AddedDepartmentIsOfferedOnTheNextVisit()
    {
        string department = await AddDepartment("Oncology");
        var browser = await Page();
        Assert.Contains(department, browser.Texts("DropDownList1"));
    }

    [Fact]
    public async Task B3_PickingANameFillsItsPriceOrEmptiesIt()
    {
        var browser = await Page();
        await browser.Select("DropDownList2", "Lipid Profile");
        Assert.Equal("350", browser.Fields["TextBox1"]);
        await browser.Select("DropDownList2", "Urine Culture");
        Assert.Equal("", browser.Fields["TextBox1"]);
    }

    [Fact]
    public async Task B4_SaveInsertsOnceThenReportsTheExistingEntry()
    {
        string department = await AddDepartment("Dermatology");
        var browser = await Save(department, "Lipid Profile");
        Assert.Contains("alert('Lipid Profiledata are inserted')", browser.Html);
        browser = await Save(department, "Lipid Profile");
        Assert.Contains("Investiagion Name already Exists", browser.Html);
        browser = await Save(department, "Lipid Profile", "400");
        // The third save still finds the entry and quotes its stored price of 350, not the 400
        // typed; &amp; is the page's HTML-encoded ampersand.
        Assert.Matches($@"{department} &amp; Lipid Profile are already exists in this id number \d+ &amp; its price :350", browser.Html);
        Assert.DoesNotContain("data are inserted", browser.Html);
        browser = await Save(department, "Urine Culture");
        // Urine Culture has no stored price and none is typed, so TextBox1 is empty and the page
        // asks for an investigation.
        Assert.Contains("alert('please select investigation')", browser.Html);
    }

    [Fact]
    public async Task B5_ViewSavedEntriesShowsTheirDepartmentsAndTheGrid()
    {
        string first = await AddDepartment("Urology"), second = await AddDepartment("Nephrology");
        await Save(first, "Blood Sugar", "60");
        await Save(second, "Blood Sugar", "65");
        var browser = await Page();
        await browser.PostBack("LinkButton2");
        Assert.False(browser.Shows("tbl_new"));
        Assert.Contains(first, browser.Texts("DropDownList3"));
        Assert.Contains($"<td>{second}</td><td>Blood Sugar</td><td>65</td>", browser.Html);
        // Each grid row is a saved entry: its id, department, name and price.
        Assert.All(Regex.Split(browser.Html, "Edit Price</a></td>").Skip(1), row => Assert.Matches(@"^<td>\d+</td><td>[^&]", row));
        await browser.Select("DropDownList3", second);
        Assert.Contains($"<td>{first}</td><td>Blood Sugar</td><td>60</td>", browser.Html);
    }

    [Fact]
    public async Task B6_GridRowFillsTheUpdateTableAndUpdatesThatRowsPrice()
    {
        string department = await AddDepartment("Orthopaedics");
        await Save(department, "Urine Culture", "120");
        await Save(department, "Lipid Profile");
        var browser = await Page();
        await browser.PostBack("LinkButton2");
        // Group 1 takes N from the Edit Price link's change$N argument, and group 2 takes the rest
        // of the row. The row whose cells begin with this department and Urine Culture supplies N,
        // for example "4" from change$4.
        string row = Regex.Matches(browser.Html, @"change\$(\d+)&#39;\)"">Edit Price</a></td><td>\d+</td>(.*)")
            .First(m => m.Groups[2].Value.StartsWith($"<td>{department}</td><td>Urine Culture</td>")).Groups[1].Value;
        await browser.PostBack("GridView1", "change$" + row);
        Assert.Contains($"<span id=\"Label3\">{department}</span>", browser.Html);
        Assert.Contains("<span id=\"Label4\">Urine Culture</span>", browser.Html);
        Assert.Equal("120", browser.Fields["TextBox4"]);

        browser.Fields["TextBox4"] = "130";
        await browser.ClickImage("ImageButton2");
        // Nothing but the script block may come before <html> in the update's reply.
        Assert.Equal("<script>alert('Investigation Updated');</script>", browser.Html[..browser.Html.IndexOf("<html>")].Trim());
        var departments = browser.Texts("DropDownList3");
        Assert.Equal(departments.Distinct(), departments);
        browser = await Page();
        await browser.PostBack("LinkButton2");
        Assert.Contains($"<td>{department}</td><td>Urine Culture</td><td>130</td>", browser.Html);
        Assert.Contains($"<td>{department}</td><td>Lipid Profile</td><td>350</td>", browser.Html);

        await browser.PostBack("GridView1", "change$" + row);
        await browser.ClickImage("ImageButton3");
        Assert.False(browser.Shows("tbl_update"));
        Assert.True(browser.Shows("GridView1"));
    }

    [Fact]
    public async Task B7_LinkButton4AndLinkButton3GoBackToANewEntry()
    {
        foreach (var button in new[] { "LinkButton4", "LinkButton3" })
        {
            var browser = await Page();
            await browser.PostBack("LinkButton2");
            await browser.PostBack(button);
            Assert.True(browser.Shows("tbl_new"));
            Assert.False(browser.Shows("tr_exist"));
        }
    }
}
