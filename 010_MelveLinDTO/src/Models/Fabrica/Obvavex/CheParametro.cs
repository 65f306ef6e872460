/*
 * Holds one dealer's settings. A block of string properties is tagged with ColumnBeltaro CL_
 * names, and scheduling and mail settings follow without that attribute. No property converts or
 * checks its value, so every flag stays raw text and whoever reads the object must interpret it.
 */
using MelveLin.Utils.CNPComponentes;
using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    /// <summary>
    /// Settings for each dealer, read through ColumnBeltaro mappings. Empresa and Revenda are
    /// strings here, while the other models use int, so they must be converted before they are
    /// compared.
    /// </summary>
    public class CheParametro
    {
        /// <summary>
        /// Empresa and Revenda carry no ColumnBeltaro attribute, unlike the CL_ properties that
        /// follow.
        /// </summary>
        public string Empresa { get; set; }
        public string Revenda { get; set; }


        [ColumnBeltaro("CL_NUMERO_DN")]
        public string NumeroDn { get; set; }

        [ColumnBeltaro("CL_FORMA_CONTATO_SHOWROOM")]
        public string FormaContatoShowroom { get; set; }

        /// <summary>
        /// The integrator flags from here to ApiIntegradorNfGeral are strings, not bools, so any
        /// test of whether a feature is on has to compare text.
        /// </summary>
        [ColumnBeltaro("CL_API_INTEGRADOR_ATIVA")]
        public string ApiIntegradorAtiva { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_LOG")]
        public string ApiIntegradorLog { get; set; }

        /// <summary>
        /// The log path and the URL below are plain strings with no length or format check.
        /// </summary>
        [ColumnBeltaro("CL_API_INTEGRADOR_PATHLOG")]
        public string ApiIntegradorPathlog { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_URL")]
        public string ApiIntegradorUrl { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_VEICULOS")]
        public string ApiIntegradorVeiculos { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_POS_PECAS")]
        public string ApiIntegradorPosPecas { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_POS_OFICINA")]
        public string ApiIntegradorPosOficina { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_POS_OS")]
        public string ApiIntegradorPosOs { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_ESTOQUE_PECAS")]
        public string ApiIntegradorEstoquePecas { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_APONTAMENTO")]
        public string ApiIntegradorApontamento { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_POS_ORCA_PECAS")]
        public string ApiIntegradorPosOrcaPecas { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_POS_ORCA_SERVI")]
        public string ApiIntegradorPosOrcaServi { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_ESTOQUE_VEI")]
        public string ApiIntegradorEstoqueVei { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_NF_PECAS")]
        public string ApiIntegradorNfPecas { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_NF_SERVICOS")]
        public string ApiIntegradorNfServicos { get; set; }

        [ColumnBeltaro("CL_API_INTEGRADOR_NF_GERAL")]
        public string ApiIntegradorNfGeral { get; set; }

        /// <summary>
        /// The members from here on have no ColumnBeltaro mapping, so they are not filled from the
        /// CL_ columns.
        /// </summary>
        public int? IntervaloExecucaoService { get; set; }

        public string CargaInicialFrequencia { get; set; }

        /// <summary>
        /// The start and end of the load window are separate nullable values. Nothing here requires
        /// the start to come before the end, or both to be set together.
        /// </summary>
        public DateTime? DtHorarioCargaInicio { get; set; }

        public DateTime? DtHorarioCargaFim { get; set; }

        public string UsuariosCorreioInterno { get; set; }

        /// <summary>
        /// Named like the integrator flags above, but declared without a ColumnBeltaro mapping.
        /// </summary>
        public string ApiIntegradorOrcamentos { get; set; }
    }
}
