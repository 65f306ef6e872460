/*
 * Runs DefaultExceptionHandler.OnException on a bare ExceptionContext over a DefaultHttpContext.
 * It checks that the exception is marked handled and answered with an ObjectResult. A
 * BeltaroException keeps its own status code, and any other exception answers 500.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class DefaultExceptionHandlerTests
    {
        public static IEnumerable<object[]> Excecoes => new[]
        {
            new object[] { new BeltaroException("Registro não encontrado", statusCode: 412), 412 },
            new object[] { new InvalidOperationException("falha"), 500 },
        };

        [Theory]
        [MemberData(nameof(Excecoes))]
        public void An_action_exception_becomes_the_answer_with_its_status(Exception excecao, int esperado)
        {
            var acao = new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor());
            var contexto = new ExceptionContext(acao, new List<IFilterMetadata>()) { Exception = excecao };

            // The handler is built with null, and these two cases need nothing more from it.
            new DefaultExceptionHandler(null).OnException(contexto);

            Assert.True(contexto.ExceptionHandled);
            Assert.Equal(esperado, Assert.IsType<ObjectResult>(contexto.Result).StatusCode);
        }
    }
}
