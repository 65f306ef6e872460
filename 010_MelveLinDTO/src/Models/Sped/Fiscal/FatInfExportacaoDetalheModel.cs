namespace MelveLin.DTO.Models.Sped.Fiscal
{
    #region <Inclusões>
    using System;
    #endregion

    /// <summary>
    /// Model do Detalhe dos dados de exportação
    /// </summary>
    public class FatInfExportacaoDetalheModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }


        /// <summary>
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }


        /// <summary>
        /// Número de sequência
        /// </summary>
        public int? Ordem { get; set; }


        /// <summary>
        /// Informações dos identificadores do documento fical ao qual se vincula a operação de exportação direta
        /// Série
        /// </summary>
        public string Serie { get; set; }


        /// <summary>
        /// Informações dos identificadores do documento fical ao qual se vincula a operação de exportação direta
        /// Número do Documento Fiscal
        /// </summary>
        public long? NumDoc { get; set; }


        /// <summary>
        /// Identificador do detalhe de exportação de cada NF de saída
        /// </summary>
        public string NroDeclaracao { get; set; }


        /// <summary>
        /// Código do Modelo
        /// </summary>
        public string CodMod { get; set; }


        /// <summary>
        /// Chave da NF-e correspondente aos produtos exportados no detalhe
        /// </summary>
        public string ChvNfe { get; set; }


        /// <summary>
        /// Data do Documento
        /// </summary>
        public DateTime? DtaDocExportacao { get; set; }


        /// <summary>
        /// Código do Item
        /// </summary>
        public string CodItem { get; set; }
    }
}
