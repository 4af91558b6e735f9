/*
 * Serves the public pages of a book website, and most actions follow one pattern. Each action sets
 * a ViewBag flag that marks the active navigation tab. It then awaits a business-layer call that
 * returns a JSON string, parses that string as a ResponseModel envelope and, only when IsSuccess
 * is true, parses the envelope's Data string again into the view model. When IsSuccess is false,
 * the view still renders, using the empty model created before the call. The cart, enquiry and
 * pagination actions answer posted or queried requests with partial views or JSON instead of full
 * pages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ZenviVexAdminModels.DatabaseModels;
using ZenviVexAdminModels.ResponseModel;
using ZenviVexAdminModels.WebsiteModel;
using ZenviVexAdminBusinessCore.Website;
using ZenviVexAdminBusinessCore.Publishers;
using ZenviVexAdminBusinessCore.Books;
using ValleVan.Pagination;
using Newtonsoft.Json;
using ZenviVexAdminBusinessCore.Enquiries;
using ValleVan.Models;

namespace ValleVan.Controllers
{
    public class HomeController : Controller
    {
        private readonly ILogger<HomeController> _logger;
        private readonly IWebsite _IWebsite;
        private readonly IPublishers _publishers;
        private readonly IBooks _IBooks;
        private readonly IEnquiry _IEnquiry;
        /// <summary>
        /// Only GetBooksbyPagination reads or writes this instance, and it sets IsSuccess only to
        /// true, so an empty page keeps whatever IsSuccess the ResponseModel constructor gives.
        /// </summary>
        private readonly ResponseModel ResponseModel = new ResponseModel();
        /// <summary>
        /// The logger and the four services come from dependency injection; the constructor only
        /// stores them, so the page actions need nothing else set up first.
        /// </summary>
        public HomeController(ILogger<HomeController> logger,IWebsite Website, IPublishers publishers, IBooks IBooks, IEnquiry IEnquiry)
        {
            _logger = logger;
            _IWebsite = Website;
            _publishers = publishers;
            _IBooks = IBooks;
            _IEnquiry = IEnquiry;
        }
        public async Task<IActionResult> Index()
        {
            ViewBag.Home = "active";
            HomePage list = new HomePage();
            // The envelope is deserialized before IsSuccess is checked. The payload in Data is
            // itself a JSON string, so a successful call is parsed twice.
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.HomePageBinding(8,1));
            if (response.IsSuccess)
            {
                // On failure the empty HomePage created above goes to the view, so the page
                // renders with no data rather than an error.
                list = JsonConvert.DeserializeObject<HomePage>(response.Data);
            }
            return View(list);
        }
        [Route("about-us")]
        public IActionResult AboutUs()
        {
            ViewBag.About = "active";
            return View();
        }
        [Route("landing")]
        public IActionResult Landing()
        {
            ViewBag.Landing = "active";
            return View();
        }
        [Route("contact-us")]
        public IActionResult ContactUs()
        {
            ViewBag.Contact = "active";
            return View();
        }
        [Route("publishers-represented")]
        public async Task<IActionResult> PublishersRepresented()
        {
            ViewBag.Publishers = "active";
            List<Publishers> list = new List<Publishers>();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _publishers.List());
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<List<Publishers>>(response.Data);
            }
            return View(list);
        }
        [Route("exclusives")]
        public async Task<IActionResult> OurExclusives()
        {
            ViewBag.Exclusives = "active";
            List<Books> list = new List<Books>();
            // Same envelope-then-Data parsing as Index, yielding a flat list of books.
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.Exclusive(0,1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<List<Books>>(response.Data);
            }
            return View(list);
        }

        [Route("stock/all")]
        public async Task<IActionResult> StockList()
        {
            ViewBag.Stock = "active";
            List<Books> list = new List<Books>();
            return View(list);
        }

        [Route("stock/author")]
        public async Task<IActionResult> AuthorStockList()
        {
            ViewBag.Stock = "active";
            List<StockWithCount> list = new List<StockWithCount>();
            // Author, publication and subject stock pages share one shape: a list of
            // StockWithCount, left empty when the service reports failure.
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.AuthorStock(1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<List<StockWithCount>>(response.Data);
            }
            return View(list);
        }

        [Route("stock/publication")]
        public async Task<IActionResult> PublicationStockList()
        {
            ViewBag.Stock = "active";
            List<StockWithCount> list = new List<StockWithCount>();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.PublicationStock(1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<List<StockWithCount>>(response.Data);
            }
            return View(list);
        }

        [Route("stock/subject")]
        public async Task<IActionResult> SubjectStockList()
        {
            ViewBag.Stock = "active";
            List<StockWithCount> list = new List<StockWithCount>();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.SubjectStock(1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<List<StockWithCount>>(response.Data);
            }
            return View(list);
        }

        /// <summary>
        /// The {id} segment binds to the Id parameter because route binding ignores case; a segment
        /// that cannot convert to long leaves Id at 0, and that 0 is passed to the service.
        /// </summary>
        [Route("author/{id}/{Name}")]
        public async Task<IActionResult> AuthorWiseBook(long Id,string Name)
        {
            // The detail pages all set the Stock flag, so the stock tab stays highlighted while
            // browsing by author, publication, subject or book.
            ViewBag.Stock = "active";
            AuthorWiseBook list = new AuthorWiseBook();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.AuthorWiseBook(Id,1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<AuthorWiseBook>(response.Data);
            }
            return View(list);
        }

        [Route("publication/{id}/{Name}")]
        public async Task<IActionResult> PublicationWiseBook(long Id,string Name)
        {
            ViewBag.Stock = "active";
            PublicationWiseBook list = new PublicationWiseBook();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.PublicationWiseBook(Id, 1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<PublicationWiseBook>(response.Data);
            }
            return View(list);
        }
        [Route("subject/{id}/{Name}")]
        public async Task<IActionResult> SubjectWiseBook(long Id, string Name)
        {
            ViewBag.Stock = "active";
            SubjectWiseBook list = new SubjectWiseBook();
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.SubjectWiseBook(Id, 1));
            if (response.IsSuccess)
            {
                list = JsonConvert.DeserializeObject<SubjectWiseBook>(response.Data);
            }
            return View(list);
        }
        [Route("book/{id}/{Name}")]
        public async Task<IActionResult> BookDetail(long Id, string Name)
        {
            ViewBag.Stock = "active";
            Books book = new Books();
            // The book is fetched by Id through the books service rather than the website service.
            // A failed lookup renders the view with a default Books instance.
            ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IBooks.GetDataById(Id));
            if (response.IsSuccess)
            {
                book = JsonConvert.DeserializeObject<Books>(response.Data);
            }
            return View(book);
        }

        [Route("view-cart")]
        public IActionResult ViewCart()
        {
            ViewBag.Cart = "active";
            return View();
        }
        public IActionResult Privacy()
        {
            return View();
        }

        [HttpPost]
        public async Task<PartialViewResult> BindCartItem(string CartIds)
        {
            List<Books> list = new List<Books>();
            // A null or empty CartIds skips the service, and the partial renders with an empty
            // list.
            if (!string.IsNullOrEmpty(CartIds))
            {
                // Trim(',') strips only leading and trailing commas, so ",12,15," becomes "12,15",
                // while an inner gap such as "12,,15" passes through unchanged.
                ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IWebsite.GetCartList(CartIds.Trim(',')));
                if (response.IsSuccess)
                {
                    list = JsonConvert.DeserializeObject<List<Books>>(response.Data);
                }
            }
            // Returns only the _CartItem partial, not a full page.
            return PartialView("_CartItem",list);
        }
        [HttpPost]
        public async Task<JsonResult> Enquiry(string Name,string Email,string Mobile,string Description)
        {
            // Failures from the Add call or from parsing its reply are caught here and still
            // returned as JSON with IsSuccess false, so the caller always gets a ResponseModel
            // shape.
            try
            {
                ResponseModel response = JsonConvert.DeserializeObject<ResponseModel>(await _IEnquiry.Add(Name,Email,Mobile,Description,1));
                return Json(response);
            }
            catch(Exception ex)
            {
                ResponseModel response = new ResponseModel {
                    IsSuccess=false,
                };
                // Only one level is unwrapped: the inner exception's message is used when present,
                // otherwise the outer one's.
                if(ex.InnerException!=null){
                    response.ErrorMessage = ex.InnerException.Message;
                }else{
                    response.ErrorMessage=ex.Message;
                }
                return Json(response);
            }
        }


        
        [HttpGet]
        public async Task<JsonResult> GetBooksbyPagination(string SearchText,int PageNumber, int PageSize)
        {
            // Item1 is a JSON list of the page's books, and Item2 is the integer that
            // PaginatedList.Create receives after page number and size.
            Tuple<string,int> OutputList = await _IBooks.LoadFrontEndDataWithPagination(SearchText, PageNumber,PageSize, 1);
            var lst = JsonConvert.DeserializeObject<List<Books>>(OutputList.Item1);
            // The list has already been cut to one page, so Create gets it with the separately
            // supplied count instead of counting lst itself.
            var page = PaginatedList<Books>.Create(lst.AsQueryable(), PageNumber, PageSize,OutputList.Item2);
            // IsSuccess becomes true only when the page holds at least one book; Data is
            // serialized either way.
            if (page.Count > 0)
            {
                ResponseModel.IsSuccess = true;
            }
            ResponseModel.Data = JsonConvert.SerializeObject(page);
            // The paging fields are returned beside the envelope, so the client can build
            // navigation without parsing Data.
            return Json(new
            {
                entity = ResponseModel,
                totalPages = page.TotalPages,
                pageNumber = page.PageIndex,
                recordCount = page.RecordCount,
                hasNextPage = page.HasNextPage,
                hasPreviousPage = page.HasPreviousPage
            });
        }


        [HttpPost]
        public PartialViewResult LoadPaginatedBooksData(string Data)
        {
            // Data must be a JSON array of books; the result renders through
            // _BookCardWithPagination, the same book-card partial for each page.
            List<Books> list = JsonConvert.DeserializeObject<List<Books>>(Data);
            return PartialView("_BookCardWithPagination",list);
        }

        /// <summary>
        /// Caching is disabled so each error response is built fresh and is never stored.
        /// </summary>
        [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
        public IActionResult Error()
        {
            // Uses the current Activity's id when tracing is active, otherwise the request's
            // TraceIdentifier, so the error page always shows some request id.
            return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
        }
    }
}
