/*
 * Sets up the web app: MVC with views, a SQLite DatabaseContext read from the "Default" connection
 * string, and one scoped service per interface, so all services in a request share one context.
 */
using Microsoft.EntityFrameworkCore;
using ZenviVexAdminModels.DatabaseModels;
using ZenviVexAdminBusinessCore.Website;
using ZenviVexAdminBusinessCore.Publishers;
using ZenviVexAdminBusinessCore.Books;
using ZenviVexAdminBusinessCore.Enquiries;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();
builder.Services.AddDbContext<DatabaseContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("Default")));
builder.Services.AddScoped<IWebsite, WebsiteService>();
builder.Services.AddScoped<IPublishers, PublishersService>();
builder.Services.AddScoped<IBooks, BooksService>();
builder.Services.AddScoped<IEnquiry, EnquiryService>();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    // The context is scoped, so it is resolved in a temporary scope; EnsureCreated builds the
    // schema from the model only when the database is absent.
    scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database.EnsureCreated();
}
if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Home/Error");
}
app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
app.Run();
