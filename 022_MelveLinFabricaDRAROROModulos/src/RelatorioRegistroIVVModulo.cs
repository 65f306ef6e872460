/*
 * Produces the IVV registration PDF for one billing movement by loading the registration data,
 * filling a single report row and handing the dataset to the report generator. GeraRelatorio must
 * call PopulaDataSet first, because that step fills the dataset and sets Chassi, which names the
 * output file. The row combines data from the factory registration module, the dealer's DN and
 * trade name, the mobile module's signatures and the brand logo.
 */
using System;
using System.Data;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Responses.Fabrica.DRARORO;
using MelveLin.DTO.Results.Fabrica.DRARORO;
using MelveLin.DTO.Results.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class RelatorioRegistroIVVModulo
    {
        private const string NOME_RELATORIO = "RegistroIVV";
        private RegistroIVVDS DataSet;
        private FatMovimentoCapaBaseModel Parametros;
        private string Chassi;
        private FabricaDRARORORegistroIVVModulo fabricaDRARORORegistroIvvModulo;
        private IMobileRegistroGarantiaModulo mobileRegistroGarantiaModulo;

        public RelatorioRegistroIVVModulo(FabricaDRARORORegistroIVVModulo moduloFabrica, IMobileRegistroGarantiaModulo moduloMobile, FatMovimentoCapaBaseModel parametros)
        {
            this.DataSet = new RegistroIVVDS();
            this.Parametros = parametros;
            this.fabricaDRARORORegistroIvvModulo = moduloFabrica;
            this.mobileRegistroGarantiaModulo = moduloMobile;
        }

        public string GeraRelatorio()
        {
            PopulaDataSet();
            // The PDF is written to the mobile module's directory for these parameters and named
            // after the chassi.
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, mobileRegistroGarantiaModulo.ObterDiretorio(Parametros), $"{Chassi}.pdf");
        }

        private void PopulaDataSet()
        {
            RelatorioRegistroIVVDadosModel row;
            FabricaDRARORORegistroIVVDadosModel registroIVV = fabricaDRARORORegistroIvvModulo.Obter(Parametros, false);

            if (registroIVV != null)
            {
                // Copies the matching fields except phone, cell and sale date, which are either
                // set by hand below or left unset.
                row = CNPUtilsInfra.ConverteObjeto<RelatorioRegistroIVVDadosModel>(registroIVV, "Telefone", "Celular", "DataVenda");
                Chassi = row.Chassi;
                row.DN = fabricaDRARORORegistroIvvModulo.GetDRAROROParametroModulo().ObterDn(Parametros.Empresa, Parametros.Revenda);

                // A dealer with no DN configured stops the report with HTTP 412.
                if (string.IsNullOrEmpty(row.DN))
                {
                    throw new BeltaroException($"Revenda [{Parametros.Empresa}.{Parametros.Revenda}] não possui DN parametrizado.", httpCode: 412);
                }

                // Pads the area code to three digits and adds " - " only when both parts exist, so
                // area code "11" with number "5555" gives "011 - 5555" and a number alone stays
                // bare.
                row.Telefone = ($"{(!string.IsNullOrEmpty(registroIVV.DddTelefone) ? registroIVV.DddTelefone.PadLeft(3, '0') : "")}" + $"{(!string.IsNullOrEmpty(registroIVV.DddTelefone) && !string.IsNullOrEmpty(registroIVV.Telefone) ? " - " : "")}" + $"{(!string.IsNullOrEmpty(registroIVV.Telefone) ? registroIVV.Telefone : "")}");
                row.Celular = ($"{(!string.IsNullOrEmpty(registroIVV.DddCelular) ? registroIVV.DddCelular.PadLeft(3, '0') : "")}" + $"{(!string.IsNullOrEmpty(registroIVV.DddCelular) && !string.IsNullOrEmpty(registroIVV.Celular) ? " - " : "")}" + $"{(!string.IsNullOrEmpty(registroIVV.Celular) ? registroIVV.Celular : "")}");
                // Parses the postal code as an integer, zero-pads it to eight digits and inserts a
                // dash after five, so "1234567" becomes "01234-567". A non-numeric value throws
                // FormatException.
                row.CEP = !string.IsNullOrEmpty(row.CEP) ? Convert.ToInt32(row.CEP).ToString("D8").Insert(5, "-") : "";
                // The delivery date is the current local day, not a stored value.
                row.DataEntrega = DateTime.Now.ToString("dd/MM/yyyy");
                row.NomeFantasia = new GerRevendaModulo().ObterNomeFantasia(Parametros.Empresa, Parametros.Revenda);

                MobileRegistroVisitaAssinaturaModel assinaturas = mobileRegistroGarantiaModulo.ObterAssinaturas(Parametros);
                row.AssinaturaCliente = assinaturas.ArquivoAssinaturaCliente;
                row.AssinaturaRevenda = assinaturas.ArquivoAssinaturaRevenda;

                byte[] logotipo = fabricaDRARORORegistroIvvModulo.ObterLogotipoMarca(Parametros.Empresa, Parametros.Revenda);
                // Without a logo the field stays unset and the report is still built.
                if (logotipo != null)
                {
                    row.Logotipo = Convert.ToBase64String(logotipo);
                }
            }
            else
            {
                // Missing registration data stops the report with a plain Exception instead of a
                // 412.
                throw new Exception($"[Erro 2960] Operação não pode ser realizada: {$"não existe dados a serem carregados."}");
            }

            GerenciadorDataSet.Insere(DataSet.Dados, row);
        }
    }
}
