/*
 * Checks BeltaroException's status code: a code passed in is returned as given, a missing code or
 * a wrapped exception gives 500, and wrapping keeps the cause as InnerException.
 */
using System;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.Framework
{
    public class BeltaroExceptionTests
    {
        [Theory]
        [InlineData(412, 412)]
        [InlineData(208, 208)]
        [InlineData(null, 500)]
        public void Status_code_is_the_one_given_or_500(int? informado, int esperado)
        {
            Assert.Equal(esperado, new BeltaroException("Registro não encontrado", statusCode: informado).GetStatusCode());
        }

        [Fact]
        public void Wrapping_keeps_the_cause_and_answers_500()
        {
            var causa = new InvalidOperationException("falha");

            var ex = new BeltaroException(causa, "Falha ao gravar", causa.ToString());

            Assert.Same(causa, ex.InnerException);
            Assert.Equal(500, ex.GetStatusCode());
            // The message given to the wrapping constructor sits at index 1 of GetErrorMessage's
            // result.
            Assert.Equal("Falha ao gravar", ex.GetErrorMessage()[1]);
        }
    }
}
