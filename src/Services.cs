/*
 * Turns database queries into JSON strings for the web layer. Each service takes the request's
 * DatabaseContext and builds an IQueryable, mostly from FullBooks so author, publisher and subject
 * come along, then hands the loaded result to Reply.Of. WebsiteService shares two private query
 * builders and two generic helpers, so its author, publisher and subject variants differ only in
 * the navigation property or foreign key passed in. Nothing runs until ToListAsync, CountAsync,
 * FirstOrDefaultAsync or FindAsync, so filtering, ordering and paging are done by SQLite.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ZenviVexAdminModels.DatabaseModels;
using ZenviVexAdminModels.ResponseModel;
using ZenviVexAdminModels.WebsiteModel;

namespace ZenviVexAdminBusinessCore
{
    /// <summary>
    /// IsSuccess is false only for null data, so an empty list still counts as success; Data is
    /// serialized separately, giving JSON nested as a string inside JSON.
    /// </summary>
    static class Reply
    {
        // The answer of every service: a ResponseModel whose Data is the JSON of the result.
        public static string Of(object data) =>
            JsonConvert.SerializeObject(new ResponseModel { IsSuccess = data != null, Data = JsonConvert.SerializeObject(data) });
    }
}

namespace ZenviVexAdminBusinessCore.Website
{
    // Here, inside ZenviVexAdminBusinessCore, Books would name the namespace, not the entity.
    using ZenviVexAdminModels.DatabaseModels;

    public interface IWebsite
    {
        Task<string> HomePageBinding(int count, int companyId);
        Task<string> Exclusive(int count, int companyId);
        Task<string> AuthorStock(int companyId);
        Task<string> PublicationStock(int companyId);
        Task<string> SubjectStock(int companyId);
        Task<string> AuthorWiseBook(long id, int companyId);
        Task<string> PublicationWiseBook(long id, int companyId);
        Task<string> SubjectWiseBook(long id, int companyId);
        Task<string> GetCartList(string ids);
    }

    public class WebsiteService : IWebsite
    {
        private readonly DatabaseContext db;
        public WebsiteService(DatabaseContext db) => this.db = db;

        /// <summary>
        /// Newest first by id; each caller adds its own filter or Take on top of this order.
        /// </summary>
        private IQueryable<Books> CompanyBooks(int companyId) =>
            db.FullBooks.Where(b => b.CompanyId == companyId).OrderByDescending(b => b.Id);

        private IQueryable<Books> Exclusives(int count, int companyId)
        {
            var query = CompanyBooks(companyId).Where(b => b.IsExclusive);
            // A count of zero or less means no limit; for example, count 0 returns every exclusive
            // book of the company.
            return count > 0 ? query.Take(count) : query;
        }

        /// <summary>
        /// NewBooks applies Take(count) as given, so count 0 yields no new books even though
        /// Exclusives then lists every exclusive one.
        /// </summary>
        public async Task<string> HomePageBinding(int count, int companyId) => Reply.Of(new HomePage
        {
            NewBooks = await CompanyBooks(companyId).Take(count).ToListAsync(),
            ExclusiveBooks = await Exclusives(count, companyId).ToListAsync()
        });

        public async Task<string> Exclusive(int count, int companyId) => Reply.Of(await Exclusives(count, companyId).ToListAsync());

        // One StockWithCount per author, publisher or subject of the company's books.
        private async Task<string> Stock(int companyId, Expression<Func<Books, NamedEntity>> owner) =>
            Reply.Of(await db.Books.Where(b => b.CompanyId == companyId).Select(owner).GroupBy(o => new { o.Id, o.Name })
                .Select(g => new StockWithCount { Id = g.Key.Id, Name = g.Key.Name, Count = g.Count() }).ToListAsync());

        /// <summary>
        /// Stock selects the owner of each company book and groups by its id and name, so an author
        /// with three books gives Count 3; owners with none of this company's books are left out.
        /// </summary>
        public Task<string> AuthorStock(int companyId) => Stock(companyId, b => b.Author);
        public Task<string> PublicationStock(int companyId) => Stock(companyId, b => b.Publisher);
        public Task<string> SubjectStock(int companyId) => Stock(companyId, b => b.Subject);

        // The owner's name with its books; no result when the owner is unknown.
        private async Task<string> WiseBook<T>(NamedEntity owner, Expression<Func<Books, bool>> ownedBy, int companyId) where T : WiseBook, new() =>
            Reply.Of(owner == null ? null : new T { Id = owner.Id, Name = owner.Name, Books = await CompanyBooks(companyId).Where(ownedBy).ToListAsync() });

        /// <summary>
        /// FindAsync looks the owner up without a company filter, so a known owner with no books
        /// here still returns its name and an empty list, while an unknown id gives IsSuccess
        /// false.
        /// </summary>
        public async Task<string> AuthorWiseBook(long id, int companyId) =>
            await WiseBook<AuthorWiseBook>(await db.Authors.FindAsync(id), b => b.AuthorId == id, companyId);
        public async Task<string> PublicationWiseBook(long id, int companyId) =>
            await WiseBook<PublicationWiseBook>(await db.Publishers.FindAsync(id), b => b.PublisherId == id, companyId);
        public async Task<string> SubjectWiseBook(long id, int companyId) =>
            await WiseBook<SubjectWiseBook>(await db.Subjects.FindAsync(id), b => b.SubjectId == id, companyId);

        public async Task<string> GetCartList(string ids)
        {
            // Empty entries are dropped, so ",1,,3," gives [1, 3]; a non-numeric entry makes
            // long.Parse throw a FormatException.
            var list = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
            // Contains on the local list becomes an SQL IN; unknown ids match nothing, duplicates
            // match once, and the company is not checked.
            return Reply.Of(await db.FullBooks.Where(b => list.Contains(b.Id)).ToListAsync());
        }
    }
}

namespace ZenviVexAdminBusinessCore.Publishers
{
    public interface IPublishers
    {
        Task<string> List();
    }

    public class PublishersService : IPublishers
    {
        private readonly DatabaseContext db;
        public PublishersService(DatabaseContext db) => this.db = db;

        /// <summary>
        /// Every publisher sorted by name, with no company filter.
        /// </summary>
        public async Task<string> List() => Reply.Of(await db.Publishers.OrderBy(p => p.Name).ToListAsync());
    }
}

namespace ZenviVexAdminBusinessCore.Books
{
    public interface IBooks
    {
        Task<string> GetDataById(long id);
        Task<Tuple<string, int>> LoadFrontEndDataWithPagination(string searchText, int pageNumber, int pageSize, int companyId);
    }

    public class BooksService : IBooks
    {
        private readonly DatabaseContext db;
        public BooksService(DatabaseContext db) => this.db = db;

        /// <summary>
        /// A missing id yields null, so the answer has IsSuccess false.
        /// </summary>
        public async Task<string> GetDataById(long id) => Reply.Of(await db.FullBooks.FirstOrDefaultAsync(b => b.Id == id));

        public async Task<Tuple<string, int>> LoadFrontEndDataWithPagination(string searchText, int pageNumber, int pageSize, int companyId)
        {
            // A null or empty search keeps all of the company's books; otherwise the title or the
            // author's name must contain the text.
            var query = db.FullBooks.Where(b => b.CompanyId == companyId
                && (string.IsNullOrEmpty(searchText) || b.Name.Contains(searchText) || b.Author.Name.Contains(searchText)));
            // Pages start at 1: page 2 of size 10 skips 10 rows. Ordering by name before Skip
            // keeps pages from overlapping.
            var page = await query.OrderBy(b => b.Name).Skip((pageNumber - 1) * pageSize).Take(pageSize).ToListAsync();
            // The count reruns the filter without paging, so it is the total number of matches;
            // unlike the other services, this returns the bare page JSON without a ResponseModel.
            return Tuple.Create(JsonConvert.SerializeObject(page), await query.CountAsync());
        }
    }
}

namespace ZenviVexAdminBusinessCore.Enquiries
{
    public interface IEnquiry
    {
        Task<string> Add(string name, string email, string mobile, string description, int companyId);
    }

    public class EnquiryService : IEnquiry
    {
        private readonly DatabaseContext db;
        public EnquiryService(DatabaseContext db) => this.db = db;

        // A failed save (such as a missing name) is left to the caller, which reports it.
        public async Task<string> Add(string name, string email, string mobile, string description, int companyId)
        {
            var enquiry = new Enquiry { Name = name, Email = email, Mobile = mobile, Description = description, CompanyId = companyId };
            db.Enquiries.Add(enquiry);
            // Saving fills in the generated Id, so the returned JSON includes it.
            await db.SaveChangesAsync();
            return Reply.Of(enquiry);
        }
    }
}
