/*
 * Builds a flat update record for an internal movement from two objects: the three key values come
 * from the original record and every other value from the new data. Its only constructor takes
 * both inputs, so no instance exists without them, and all members stay plain settable properties
 * afterwards. PecMovInternaEstruturaUpdateModel carries exactly this pair of inputs.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class PecMovInternaUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalId { get; set; }

        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Id { get; set; }
        public string ItemEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValTotalItem { get; set; }
        public int NumeroNotaFiscalMi { get; set; }
        public string SerieNotaFiscalMi { get; set; }
        public string TipoTransacaoMi { get; set; }
        public int ContadorMi { get; set; }
        public DateTime DtaNfMi { get; set; }
        public string StatusMi { get; set; }
        public int NumeroNotaFiscalEntrada { get; set; }
        public string SerieNotaFiscalEntrada { get; set; }
        public string TipoTransacaoEntrada { get; set; }
        public int ContadorEntrada { get; set; }
        public DateTime DtaNfEntrada { get; set; }
        public string StatusEntrada { get; set; }

        /// <summary>
        /// Both arguments must be non-null: reading a member of a null argument throws
        /// NullReferenceException and no object is returned. Example: original key Empresa 1,
        /// Revenda 2, Id 10 with new data Id 11 yields OriginalId 10 and Id 11, so the stored row
        /// is found by the old key; when the key is unchanged both triples are equal.
        /// </summary>
        public PecMovInternaUpdateModel(PecMovInternaModel registroBase, PecMovInternaBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.OriginalId = registroOriginal.Id;

            // A member added to PecMovInternaModel needs a matching property and assignment here,
            // or it is left at its default in the update.
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.Id = registroBase.Id;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.Quantidade = registroBase.Quantidade;
            this.ValTotalItem = registroBase.ValTotalItem;
            this.NumeroNotaFiscalMi = registroBase.NumeroNotaFiscalMi;
            this.SerieNotaFiscalMi = registroBase.SerieNotaFiscalMi;
            this.TipoTransacaoMi = registroBase.TipoTransacaoMi;
            this.ContadorMi = registroBase.ContadorMi;
            this.DtaNfMi = registroBase.DtaNfMi;
            this.StatusMi = registroBase.StatusMi;
            this.NumeroNotaFiscalEntrada = registroBase.NumeroNotaFiscalEntrada;
            this.SerieNotaFiscalEntrada = registroBase.SerieNotaFiscalEntrada;
            this.TipoTransacaoEntrada = registroBase.TipoTransacaoEntrada;
            this.ContadorEntrada = registroBase.ContadorEntrada;
            this.DtaNfEntrada = registroBase.DtaNfEntrada;
            this.StatusEntrada = registroBase.StatusEntrada;
        }
    }
}
