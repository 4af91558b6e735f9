/*
 * Plain data shapes for the site: entity classes that Entity Framework Core maps to tables through
 * DatabaseContext, the ResponseModel envelope the services return as JSON, and page models that
 * group books for display. Books points to one author, publisher and subject by id, with a
 * navigation property for each. Both books and enquiries carry a CompanyId that the services
 * filter on or store. Navigation properties are filled only when a query includes them, as
 * FullBooks does.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using ZenviVexAdminModels.DatabaseModels;

namespace ZenviVexAdminModels.ResponseModel
{
    /// <summary>
    /// Envelope of every service answer; Data holds a second, nested JSON string, so a reader
    /// parses twice to reach the result.
    /// </summary>
    public class ResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Data { get; set; }
        public string ErrorMessage { get; set; }
    }
}

namespace ZenviVexAdminModels.DatabaseModels
{
    // Authors, subjects and publishers are each a name with an id.
    public class NamedEntity
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
    public class Authors : NamedEntity { }
    public class Subjects : NamedEntity { }
    public class Publishers : NamedEntity { }
    public class Books
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public bool IsExclusive { get; set; }
        public long AuthorId { get; set; }
        public Authors Author { get; set; }
        public long PublisherId { get; set; }
        public Publishers Publisher { get; set; }
        public long SubjectId { get; set; }
        public Subjects Subject { get; set; }
        /// <summary>
        /// Scopes the book to one company; the home, stock, owner and search queries filter on it,
        /// while the cart and single-book lookups do not.
        /// </summary>
        public int CompanyId { get; set; }
    }
    public class Enquiry
    {
        public long Id { get; set; }
        /// <summary>
        /// Required makes EF Core create Name as a NOT NULL column, so saving an enquiry without a
        /// name fails in the database itself.
        /// </summary>
        [Required]
        public string Name { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Description { get; set; }
        public int CompanyId { get; set; }
    }
    public class DatabaseContext : DbContext
    {
        public DatabaseContext(DbContextOptions<DatabaseContext> options) : base(options) { }
        public DbSet<Books> Books { get; set; }
        public DbSet<Authors> Authors { get; set; }
        public DbSet<Subjects> Subjects { get; set; }
        public DbSet<Publishers> Publishers { get; set; }
        public DbSet<Enquiry> Enquiries { get; set; }
        // Books with their author, publisher and subject, for every page that shows them.
        public IQueryable<Books> FullBooks => Books.Include(b => b.Author).Include(b => b.Publisher).Include(b => b.Subject);
    }
}

namespace ZenviVexAdminModels.WebsiteModel
{
    public class HomePage
    {
        /// <summary>
        /// Both lists start empty, so a page with no matches serializes as [] rather than null.
        /// </summary>
        public List<Books> NewBooks { get; set; } = new List<Books>();
        public List<Books> ExclusiveBooks { get; set; } = new List<Books>();
    }
    /// <summary>
    /// One row of a stock list, where Count is the number of the company's books that share this
    /// author, publisher or subject.
    /// </summary>
    public class StockWithCount
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }
    }
    /// <summary>
    /// An owner's id and name with its books; the three subclasses only give each kind of owner a
    /// distinct type.
    /// </summary>
    public class WiseBook
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public List<Books> Books { get; set; } = new List<Books>();
    }
    public class AuthorWiseBook : WiseBook { }
    public class PublicationWiseBook : WiseBook { }
    public class SubjectWiseBook : WiseBook { }
}

namespace ValleVan.Models
{
    public class ErrorViewModel
    {
        public string RequestId { get; set; }
    }
}
