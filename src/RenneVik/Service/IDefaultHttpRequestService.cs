/*
 * Contract that turns an HTTP context into an MVC action result, registered by Furion through its
 * marker interfaces, transient per resolution.
 */
using Furion.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;

namespace RenneVik.Service
{
    public interface IDefaultHttpRequestService : IService, ITransient, IPrivateDependency
    {
        Task<IActionResult> ExecuteAsync(HttpContext httpContext, CancellationToken cancellationToken = default);
    }
}
