/*
 * Abstract base for request services that passes the service provider to BaseService and leaves
 * ExecuteAsync, which produces an action result from an HttpContext, to subclasses.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using RenneVik.Service;

namespace RenneVik
{
    public abstract class BaseDefaultHttpRequestService : BaseService, IDefaultHttpRequestService
    {
        public BaseDefaultHttpRequestService(IServiceProvider provider) : base(provider)
        {
        }

        public abstract Task<IActionResult> ExecuteAsync(HttpContext httpContext, CancellationToken cancellationToken = default);
    }
}
