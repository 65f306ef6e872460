/*
 * A Swashbuckle operation filter that fills in the documented responses of each controller action.
 * Apply builds two tables that pair a status code string with the method that writes its
 * OpenApiResponse. 200 and 500 are added by default unless the action declares its own
 * ProducesResponseType for that code, while 201, 208, 412 and 503 come from IHttpAttributeBeltaro.
 * Each writer builds its body schema through the context's SchemaGenerator and SchemaRepository,
 * then stores the response under its code key. A response already stored under that key is
 * replaced.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;

namespace MelveLin.Filters
{
    public class ProducesResponseTypeHandler : IOperationFilter
    {
        void IOperationFilter.Apply(OpenApiOperation operation, OperationFilterContext context)
        {
            // Only controller actions expose the MethodInfo read below; any other descriptor
            // leaves the operation as Swashbuckle built it.
            if (context.ApiDescription.ActionDescriptor is not ControllerActionDescriptor actionDescriptor)
            {
                return;
            }

            var listStatusCodeDefault = this.GetStatusCodeDefault();
            var producesResponseTypeAttributes = actionDescriptor.MethodInfo.GetCustomAttributes(typeof(ProducesResponseTypeAttribute), false).Cast<ProducesResponseTypeAttribute>();
            // Codes are compared as strings, so each attribute's int StatusCode is turned into
            // text first. Only attributes on the method itself count (inherit is false); one on
            // the controller class does not suppress a default. Example:
            // [ProducesResponseType(typeof(X), 500)] on the action skips the 500 writer, but 200
            // is still written.
            listStatusCodeDefault.FindAll(l => !producesResponseTypeAttributes.Any(p => p.StatusCode.ToString() == l.StatusCode)).ForEach(l => l.Method(actionDescriptor, context, ref operation));

            var listStatusCode = this.GetStatusCode();
            var methodAttributes = actionDescriptor.MethodInfo.GetCustomAttributes(typeof(IHttpAttributeBeltaro), false).Cast<IHttpAttributeBeltaro>();
            // The 201, 208, 412 and 503 entries are added only when an IHttpAttributeBeltaro on
            // the method lists that code; an action without such an attribute gets none of them.
            listStatusCode.FindAll(l => methodAttributes.Any(m => m.StatusCode.Contains(l.StatusCode))).ForEach(l => l.Method(actionDescriptor, context, ref operation));
        }

        /// <summary>
        /// Obtem codigos padrões para qualquer método
        /// </summary>
        private List<StatusCodeMethod> GetStatusCodeDefault()
        {
            // A new list is built on every call, so the filter keeps no state between operations.
            return new List<StatusCodeMethod> {
                new() {
                    StatusCode = StatusCodes.Status200OK.ToString(),
                    Method = ApplyStatus200OK
                },
                new() {
                    StatusCode = StatusCodes.Status500InternalServerError.ToString(),
                    Method = ApplyStatus500InternalServerError
                }
            };
        }

        /// <summary>
        /// Obtem codigos padrões específicos para métodos
        /// </summary>
        private List<StatusCodeMethod> GetStatusCode()
        {
            return new List<StatusCodeMethod> {
                new() {
                    StatusCode = StatusCodes.Status201Created.ToString(),
                    Method = ApplyStatus201Created
                },
                new() {
                    StatusCode = StatusCodes.Status208AlreadyReported.ToString(),
                    Method = ApplyStatus208AlreadyReported
                },
                new() {
                    StatusCode = StatusCodes.Status412PreconditionFailed.ToString(),
                    Method = ApplyStatus412PreconditionFailed
                },
                new() {
                    StatusCode = StatusCodes.Status503ServiceUnavailable.ToString(),
                    Method = ApplyStatus503ServiceUnavailable
                },
            };
        }

        /// <summary>
        /// Configura código 200 no Swagger
        /// </summary>
        private void ApplyStatus200OK(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            var returnType = controllerActionDescriptor.MethodInfo.ReturnType;
            // Names are compared, not types, so this matches every Task<T> ("Task`1") whatever T
            // is, and Result's type then gives T. Trace: Task<ActionResult<Item>> becomes
            // ActionResult<Item> here and Item at the next check.
            if (returnType.Name == typeof(Task<object>).Name)
            {
                returnType = returnType.GetProperty("Result").PropertyType;
            }
            // The same name-only check for ActionResult<T>; Value's property type yields T. A
            // non-generic Task has the name "Task", is not unwrapped and is caught by the
            // void/Task test below.
            if (returnType.Name == typeof(ActionResult<object>).Name)
            {
                returnType = returnType.GetProperty("Value").PropertyType;
            }
            // The content map starts empty, so an action with no result value still gets a 200
            // entry, just without a body.
            var respStatus200 = new OpenApiResponse
            {
                Description = "Success",
                Content = new Dictionary<string, OpenApiMediaType>()
            };

            // A void or non-generic Task return carries no result value and gets no schema.
            if (returnType != typeof(void) && returnType != typeof(Task))
            {
                respStatus200.Content = new Dictionary<string, OpenApiMediaType> { { "application/json", new OpenApiMediaType { Schema = context.SchemaGenerator.GenerateSchema(returnType, context.SchemaRepository) } } };
            }
            // Indexer assignment replaces any 200 response already on the operation instead of
            // adding a second one.
            operation.Responses[StatusCodes.Status200OK.ToString()] = respStatus200;
        }

        /// <summary>
        /// Configura código 201 no Swagger
        /// </summary>
        private void ApplyStatus201Created(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            // The 201 body is documented as a plain string schema, whatever the action returns.
            var respStatus201 = new OpenApiResponse
            {
                Description = "Success",
                Content = new Dictionary<string, OpenApiMediaType>
                {
                    {
                        "application/json",
                        new OpenApiMediaType
                        {
                            Schema = context.SchemaGenerator.GenerateSchema(typeof(string), context.SchemaRepository)
                        }
                    }
                }
            };
            operation.Responses[StatusCodes.Status201Created.ToString()] = respStatus201;
        }


        /// <summary>
        /// Configura código 208 no Swagger
        /// </summary>
        private void ApplyStatus208AlreadyReported(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            // Documents the confirmation result; its body is a BeltaroDialogConfirmationModel.
            var respStatus208 = new OpenApiResponse
            {
                Description = "208",
                Content = new Dictionary<string, OpenApiMediaType>
                {
                    {
                        "application/json",
                        new OpenApiMediaType
                        {
                            Schema = context.SchemaGenerator.GenerateSchema(typeof(BeltaroDialogConfirmationModel), context.SchemaRepository)
                        }
                    }
                }
            };
            operation.Responses[StatusCodes.Status208AlreadyReported.ToString()] = respStatus208;
        }

        /// <summary>
        /// Configura código 412 no Swagger
        /// </summary>
        private void ApplyStatus412PreconditionFailed(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            // The 412 body is also a string schema, under the generic "Client Error" description.
            var respStatus412 = new OpenApiResponse
            {
                Description = "Client Error",
                Content = new Dictionary<string, OpenApiMediaType> { { "application/json", new OpenApiMediaType { Schema = context.SchemaGenerator.GenerateSchema(typeof(string), context.SchemaRepository) } } }
            };
            operation.Responses[StatusCodes.Status412PreconditionFailed.ToString()] = respStatus412;
        }

        /// <summary>
        /// Configura código 500 no Swagger
        /// </summary>
        private void ApplyStatus500InternalServerError(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            // Server errors share the BeltaroExceptionModel body with 503.
            var respStatus500 = new OpenApiResponse
            {
                Description = "Server Error",
                Content = new Dictionary<string, OpenApiMediaType> { { "application/json", new OpenApiMediaType { Schema = context.SchemaGenerator.GenerateSchema(typeof(BeltaroExceptionModel), context.SchemaRepository) } } }
            };
            operation.Responses[StatusCodes.Status500InternalServerError.ToString()] = respStatus500;
        }

        /// <summary>
        /// Configura código 503 no Swagger
        /// </summary>
        private void ApplyStatus503ServiceUnavailable(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation)
        {
            var respStatus503 = new OpenApiResponse
            {
                Description = "Service Unavailable",
                Content = new Dictionary<string, OpenApiMediaType> { { "application/json", new OpenApiMediaType { Schema = context.SchemaGenerator.GenerateSchema(typeof(BeltaroExceptionModel), context.SchemaRepository) } } }
            };
            operation.Responses[StatusCodes.Status503ServiceUnavailable.ToString()] = respStatus503;
        }

        /// <summary>
        /// Pairs a status code, kept as the decimal text used for response keys and for the
        /// attribute comparisons in Apply, with the writer to call for that code.
        /// </summary>
        private sealed class StatusCodeMethod
        {
            public string StatusCode { get; set; }

            public MethodDelegate Method { get; set; }
        }

        /// <summary>
        /// Signature shared by every ApplyStatus writer, so each one can be stored in
        /// StatusCodeMethod.Method as a method group. The writers change the operation's Responses
        /// map in place.
        /// </summary>
        public delegate void MethodDelegate(ControllerActionDescriptor controllerActionDescriptor, OperationFilterContext context, ref OpenApiOperation operation);
    }
}
