using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// Vehicle sale confirmation (VendaVeiculosApplicationModulo): the Renault/Nissan trade-in
    /// checks, and the updates of the proposal and of its trade-in titles, read without a database.
    /// </summary>
    public class VendaVeiculosConfirmacaoTests
    {
        private const BindingFlags Privado = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        [Fact]
        public void A_Renault_trade_in_with_year_and_Molicar_code_lacks_nothing_while_a_year_alone_lacks_the_code()
        {
            List<string> Faltas(int? ano, string molicar)
            {
                var model = new RequestConfimarVendaModel
                {
                    DadosAdicionais = new ConfirmarVendaDadosAdicionaisModel
                    {
                        Crm = new ConfimarVendaDadosCrmModel { FormaAquisicao = "1", AnoVeiculoTroca = ano, CodigoMolicarVeiculoTroca = molicar }
                    }
                };
                var args = new object[] { model, new GerRevendaDadosMarcaModel { Marca = "RENA" }, new List<string>() };
                typeof(VendaVeiculosApplicationModulo).GetMethod("OutrasValidacoesDrabetixRenault", Privado).Invoke(null, args);
                return (List<string>)args[2];
            }

            Assert.Empty(Faltas(2019, "012345-6"));
            Assert.Equal(new[] { "Cód Molicar" }, Faltas(2019, null));
        }

        /// <summary>
        /// Keeps the text and the parameters of each statement the module sends and answers nothing.
        /// </summary>
        public class Comandos : DispatchProxy
        {
            public List<(string, object)> Enviados = new List<(string, object)>();

            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                if (metodo.Name == nameof(IMelveLinDbContext.Execute))
                    Enviados.Add(((string)args[0], args[1]));
                return metodo.ReturnType.IsValueType && metodo.ReturnType != typeof(void) ? Activator.CreateInstance(metodo.ReturnType) : null;
            }
        }
    }
}
