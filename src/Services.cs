using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ZenviVexAdminModels.DatabaseModels;
using ZenviVexAdminModels.ResponseModel;
using ZenviVexAdminModels.WebsiteModel;

namespace ZenviVexAdminBusinessCore
{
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

        private IQueryable<Books> CompanyBooks(int companyId) =>
            db.FullBooks.Where(b => b.CompanyId == companyId).OrderByDescending(b => b.Id);

        private IQueryable<Books> Exclusives(int count, int companyId)
        {
            var query = CompanyBooks(companyId).Where(b => b.IsExclusive);
            return count > 0 ? query.Take(count) : query;
        }

        public async Task<string> HomePageBinding(int count, int companyId) => Reply.Of(new HomePage
        {
            NewBooks = await CompanyBooks(companyId).Take(count).ToListAsync(),
            ExclusiveBooks = await Exclusives(count, companyId).ToListAsync()
        });

        public async Task<string> Exclusive(int count, int companyId) => Reply.Of(await Exclusives(count, companyId).ToListAsync());

        public async Task<string> AuthorStock(int companyId) => Reply.Of(await db.Books.Where(b => b.CompanyId == companyId)
            .GroupBy(b => new { b.Author.Id, b.Author.Name }).Select(g => new StockWithCount { Id = g.Key.Id, Name = g.Key.Name, Count = g.Count() }).ToListAsync());

        public async Task<string> PublicationStock(int companyId) => Reply.Of(await db.Books.Where(b => b.CompanyId == companyId)
            .GroupBy(b => new { b.Publisher.Id, b.Publisher.Name }).Select(g => new StockWithCount { Id = g.Key.Id, Name = g.Key.Name, Count = g.Count() }).ToListAsync());

        public async Task<string> SubjectStock(int companyId) => Reply.Of(await db.Books.Where(b => b.CompanyId == companyId)
            .GroupBy(b => new { b.Subject.Id, b.Subject.Name }).Select(g => new StockWithCount { Id = g.Key.Id, Name = g.Key.Name, Count = g.Count() }).ToListAsync());

        public async Task<string> AuthorWiseBook(long id, int companyId)
        {
            var author = await db.Authors.FindAsync(id);
            return Reply.Of(author == null ? null : new AuthorWiseBook
                { Id = author.Id, Name = author.Name, Books = await CompanyBooks(companyId).Where(b => b.AuthorId == id).ToListAsync() });
        }

        public async Task<string> PublicationWiseBook(long id, int companyId)
        {
            var publisher = await db.Publishers.FindAsync(id);
            return Reply.Of(publisher == null ? null : new PublicationWiseBook
                { Id = publisher.Id, Name = publisher.Name, Books = await CompanyBooks(companyId).Where(b => b.PublisherId == id).ToListAsync() });
        }

        public async Task<string> SubjectWiseBook(long id, int companyId)
        {
            var subject = await db.Subjects.FindAsync(id);
            return Reply.Of(subject == null ? null : new SubjectWiseBook
                { Id = subject.Id, Name = subject.Name, Books = await CompanyBooks(companyId).Where(b => b.SubjectId == id).ToListAsync() });
        }

        public async Task<string> GetCartList(string ids)
        {
            var list = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToList();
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

        public async Task<string> GetDataById(long id) => Reply.Of(await db.FullBooks.FirstOrDefaultAsync(b => b.Id == id));

        public async Task<Tuple<string, int>> LoadFrontEndDataWithPagination(string searchText, int pageNumber, int pageSize, int companyId)
        {
            var query = db.FullBooks.Where(b => b.CompanyId == companyId
                && (string.IsNullOrEmpty(searchText) || b.Name.Contains(searchText) || b.Author.Name.Contains(searchText)));
            var page = await query.OrderBy(b => b.Name).Skip((pageNumber - 1) * pageSize).Take(pageSize).ToListAsync();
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
            await db.SaveChangesAsync();
            return Reply.Of(enquiry);
        }
    }
}
