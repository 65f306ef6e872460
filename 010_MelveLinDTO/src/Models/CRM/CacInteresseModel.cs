/*
 * Extends CacInteresseBaseModel, mixing required numbers with nullable codes; unset required
 * numbers read 0.
 */
using System;
using MelveLin.DTO.VO;

namespace MelveLin.DTO.Models.CRM
{
    public class CacInteresseModel : CacInteresseBaseModel
    {
        public string PretendidoNu { get; set; }
        public string ClienteMarca { get; set; }
        public int? MarcaClienteAtual { get; set; }
        public int? ModeloVeiculoAtual { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Preco is a double, so cents are not stored exactly.
        /// </summary>
        public double Preco { get; set; }
        public string Modelo { get; set; }
        public int? Familia { get; set; }
        /// <summary>
        /// QtdPretendida and PossibilidadeFechar are plain ints, 0 when unset.
        /// </summary>
        public int QtdPretendida { get; set; }
        public int PossibilidadeFechar { get; set; }
        /// <summary>
        /// Written to and read from the COR column.
        /// </summary>
        public string CorExterna { get; set; }
        public string CorInterna { get; set; }
        /// <summary>
        /// CodigoMarca, CodigoModelo and VersaoModelo are long?, while Familia, MarcaClienteAtual
        /// and ModeloVeiculoAtual are int?.
        /// </summary>
        public long? CodigoMarca { get; set; }
        public long? CodigoModelo { get; set; }
        public long? VersaoModelo { get; set; }
        public int? Ano { get; set; }
        public string OpcionalTorre { get; set; }
        public DateTime? DtaFechamento { get; set; }
    }
}
