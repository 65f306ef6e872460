/*
 * Runs DataAnnotations validation over InformacoesAdicionaisModel, with fractional weights and
 * every property validated. Record.Exception catches any exception that an attribute throws during
 * validation, so such an exception fails the test, and not only a failed result.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>The additional-data model that PUT/POST Faturamento/InformacoesAdicionais binds and validates.</summary>
    public class InformacoesAdicionaisModelTests
    {
        [Fact]
        public void A_model_with_net_and_gross_weight_validates_without_an_exception()
        {
            var modelo = new InformacoesAdicionaisModel { PesoLiquido = 12.5, PesoBruto = 13.75 };

            var ex = Record.Exception(() => Validator.TryValidateObject(modelo, new ValidationContext(modelo), new List<ValidationResult>(), true));

            Assert.Null(ex);
        }
    }
}
