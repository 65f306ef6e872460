/*
 * Flat Evt4020 row with no child lists, carrying FatEFDInfoPgto's fields plus decimal totals such
 * as VlrBaseIr, VlrCsll and VlrPis. VlrBruto is decimal here but a string on FatEFDInfoPgto, so
 * unset amounts read 0 and unset dates read DateTime.MinValue. Empresa, Revenda, Transacao and
 * Contador sit beside Id_InfoPgto and IdIdePgto, and ToString prints the first four together with
 * Id_InfoPgto.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class SelectInfoPgto {
        /// <summary>
        /// Defaults to "N", so a row built without setting it reads "N" rather than null; every
        /// other string property starts as null.
        /// </summary>
        public string DeduzirIrPrimeiraParcela { get; set; } = "N";

        public string Empresa { get; set; }
        public string Revenda { get; set; }
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }

        public string NroNfse { get; set; }
        public string SerieNfse { get; set; }

        public string Transacao { get; set; }
        public string Contador { get; set; }

        public string ServicoNfse { get; set; }
        public DateTime DtNfse { get; set; }

        public DateTime DtFG { get; set; }
        public decimal VlrBruto { get; set; }

        public decimal VlrPago { get; set; }

        public decimal VlrParcela { get; set; }

        public string IndFciScp { get; set; }
        public string NrInscFciScp { get; set; }
        public string PercSCP { get; set; }

        public string IndJud { get; set; }
        public string PaisResidExt { get; set; }

        public string Id_InfoPgto { get; set; }

        public string IdIdePgto { get; set; }


        public decimal VlrTotalParcelas { get; set; }


        public string Tributo { get; set; }

        public string AgregarPcc { get; set; }


        public string OrigemInfo { get; set; }
        public decimal VlrImpostoRenda { get; set; }
        public decimal VlrTotalPcc { get; set; }
        public decimal VlrBaseIr { get; set; }
        public decimal VlrBaseCsll { get; set; }
        public decimal VlrCsll { get; set; }
        public decimal VlrBaseCofins { get; set; }
        public decimal VlrCofins { get; set; }
        public decimal VlrBasePis { get; set; }
        public decimal VlrPis { get; set; }
        public string NroParcela { get; set; }
        public string NfDespesaValLiquido { get; set; }

        public string NfDespesaAbateuPcc { get; set; }

        public string NfPreparada { get; set; }

        /// <summary>
        /// Prints only identifying strings, with no amounts or dates, for example "Empresa = 1,
        /// Revenda = 2, NroNfse = 10, ...", and null fields show as empty.
        /// </summary>
        public override string ToString() {
            return $"Empresa = {Empresa}, Revenda = {Revenda}, NroNfse = {NroNfse}, SerieNfse = {SerieNfse}, Transacao = {Transacao}, Contador = {Contador}, Id_InfoPgto = {Id_InfoPgto}";
        }
    }
}
