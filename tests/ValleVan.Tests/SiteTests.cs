/*
 * Integration tests that run the whole site in memory against a temporary SQLite file, seed it
 * once per test class, and check the HTML or JSON that pages return. Site is the shared fixture,
 * and each test reaches the site through its HttpClient, either with GET requests or with form
 * posts through Post. Every test checks that given strings are present or absent. All tests share
 * one database, so a row added by one test can be seen by later ones.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using ZenviVexAdminModels.DatabaseModels;

namespace ValleVan.Tests
{
    // The site on a fresh SQLite file, seeded with stubs/sample.sql.
    public class Site : WebApplicationFactory<Program>
    {
        public Site()
        {
            // Reading Services builds the host, which runs Program's EnsureCreated, so the tables
            // exist before the seed SQL runs.
            using var scope = Services.CreateScope();
            scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database
                .ExecuteSqlRaw(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample.sql")));
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder) =>
            builder.UseSetting("ConnectionStrings:Default", "Data Source=" + Path.GetTempFileName());
    }

    public class SiteTests : IClassFixture<Site>
    {
        private readonly Site site;
        private readonly HttpClient client;

        public SiteTests(Site site)
        {
            this.site = site;
            client = site.CreateClient();
        }

        private async Task<string> Post(string url, Dictionary<string, string> form) =>
            await (await client.PostAsync(url, new FormUrlEncodedContent(form))).Content.ReadAsStringAsync();

        /// <summary>
        /// Each row gives a URL, a string the page must contain, and optionally a string it must
        /// not, such as a book that belongs to another owner.
        /// </summary>
        [Theory]
        [InlineData("/", "Rain in the Mountains", null)]
        [InlineData("/landing", "class=\"active\" href=\"/landing\"", "class=\"active\" href=\"/\"")]
        [InlineData("/exclusives", "Clear Light of Day", "Malgudi Days")]
        [InlineData("/publishers-represented", "Riverside House", null)]
        [InlineData("/stock/author", "Ruskin Bond</a> (3)", null)]
        [InlineData("/stock/publication", "Lotus Books</a> (2)", null)]
        [InlineData("/stock/subject", "Fiction</a> (3)", null)]
        [InlineData("/author/2/Anita%20Desai", "Fire on the Mountain", "Malgudi Days")]
        [InlineData("/publication/3/Riverside%20House", "Rain in the Mountains", "Malgudi Days")]
        [InlineData("/subject/2/Children", "Rusty Runs Away", "Malgudi Days")]
        [InlineData("/book/5/Malgudi%20Days", "Harbour Press", null)]
        [InlineData("/book/99/Unknown", "Add to cart", null)]
        [InlineData("/Home/Error", "Request ID", null)]
        public async Task PageShowsItsData(string url, string shown, string hidden)
        {
            var html = await client.GetStringAsync(url);
            Assert.Contains(shown, html);
            if (hidden != null) Assert.DoesNotContain(hidden, html);
        }

        [Fact]
        public async Task CartListsTheBooksOfItsIdsWithTheirTotal()
        {
            // The blank entries between the commas are ignored, so only books 1 and 3 are listed
            // and their prices add up to 500.
            var html = await Post("/Home/BindCartItem", new() { ["CartIds"] = ",1,,3," });
            Assert.Contains("The Blue Umbrella", html);
            Assert.Contains("Clear Light of Day", html);
            Assert.DoesNotContain("Rusty Runs Away", html);
            Assert.Contains("Total: 500", html);
        }

        [Fact]
        public async Task StockSearchPagesThroughAllMatchesOfTitleOrAuthor()
        {
            // The search matches three books, so with a page size of 1 there are three pages, and
            // page 2 still has a next page.
            var page = await client.GetFromJsonAsync<JsonElement>("/Home/GetBooksbyPagination?SearchText=Bond&PageNumber=2&PageSize=1");
            Assert.Equal(3, page.GetProperty("totalPages").GetInt32());
            Assert.True(page.GetProperty("hasNextPage").GetBoolean());
            // The page's data JSON is posted back to be rendered; page 2 in name order shows one
            // book and not the others.
            var html = await Post("/Home/LoadPaginatedBooksData", new() { ["Data"] = page.GetProperty("entity").GetProperty("data").GetString() });
            Assert.Contains("Rusty Runs Away", html);
            Assert.DoesNotContain("Rain in the Mountains", html);
        }

        [Fact]
        public async Task EnquiryIsStoredAndOneWithoutNameAnswersTheDatabaseMessage()
        {
            // No CompanyId is posted, yet the stored row is expected to have CompanyId 1.
            var stored = JsonDocument.Parse(await Post("/Home/Enquiry", new() { ["Name"] = "Asha", ["Email"] = "asha@example.com", ["Description"] = "Price list" })).RootElement;
            Assert.True(stored.GetProperty("isSuccess").GetBoolean());
            using (var scope = site.Services.CreateScope())
            {
                Assert.Equal(1, scope.ServiceProvider.GetRequiredService<DatabaseContext>().Enquiries.Single(e => e.Description == "Price list").CompanyId);
            }
            // Without a name the insert breaks the NOT NULL column, so the answer has isSuccess
            // false and carries the database's message in errorMessage.
            var refused = JsonDocument.Parse(await Post("/Home/Enquiry", new() { ["Email"] = "asha@example.com" })).RootElement;
            Assert.False(refused.GetProperty("isSuccess").GetBoolean());
            Assert.Contains("NOT NULL constraint failed: Enquiries.Name", refused.GetProperty("errorMessage").GetString());
        }
    }
}
