namespace MelveLin.DTO.Models.Sped.Fiscal
{
    #region <Inclusões>
    using System;
    using System.Collections.Generic;
    #endregion

    /// <summary>
    /// Model do Cabeçalho dos dados de exportação
    /// </summary>
    public class FatInfExportacaoCapaModel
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
        /// Número da declaração
        /// </summary>
        public string NroDeclaracao { get; set; }


        /// <summary>
        /// Tipo do documento
        /// </summary>
        public int? TipoDocumento { get; set; }


        /// <summary>
        /// Data da declaração
        /// </summary>
        public DateTime? DtaDeclaracao { get; set; }


        /// <summary>
        /// Natureza de exportação
        /// </summary>
        public int? NaturazaExportacao { get; set; }


        /// <summary>
        /// Número do registro de exportação
        /// </summary>
        public long? NroRegistroExportacao { get; set; }


        /// <summary>
        /// Data do registro 
        /// </summary>
        public DateTime? DtaRegistroExportacao { get; set; }


        /// <summary>
        /// Número do Cohecimento de Exportação
        /// </summary>
        public string NroConhecimentoExportacao { get; set; }


        /// <summary>
        /// Data do Cohecimento de Exportação
        /// </summary>
        public DateTime? DtaConhecimentoExportacao { get; set; }


        /// <summary>
        /// Data da Averbação
        /// </summary>
        public DateTime? DtaAverbacao { get; set; }


        /// <summary>
        /// Tipo do Conhecimneto de Embarque
        /// </summary>
        public int? TipoConhecimentoEmbarque { get; set; }


        /// <summary>
        /// Código do País
        /// </summary>
        public int? Pais { get; set; }


        /// <summary>
        /// Documento de exportação
        /// </summary>
        public List<FatInfExportacaoDetalheModel> DetExp { get; set; }
    }
}
