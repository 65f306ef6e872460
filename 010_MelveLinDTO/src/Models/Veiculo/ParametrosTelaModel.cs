using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Screen settings; both chassis captions default to "Chassi", so a caller only needs to set
    /// them when they differ.
    /// </summary>
    public class ParametrosTelaModel
    {
        public string TituloGbChassi { get; set; } = "Chassi";

        public string TituloLblChassi { get; set; } = "Chassi";

        /// <summary>
        ///   Tells whether AbaSiteCar is clicked or not.
        /// </summary>
        public bool AbaSiteCarClick { get; set; }
        /// <summary>
        ///   The VW result table.
        /// </summary>
        public TblVwResultado TblVwResultado { get; set; }
        /// <summary>
        ///   The list of legendas models.
        /// </summary>
        public List<LegendaModel> Legendas { get; set; }
        /// <summary>
        ///   A list of simplified function models.
        /// </summary>
        public List<FuncaoSimplificadaModel> Funcoes { get; set; }
        /// <summary>
        ///   The vei parametros revenda model.
        /// </summary>
        public VeiParametroGeralModel VeiParametrosRevenda { get; set; }
    }

    /// <summary>
    /// Column caption with the same "Chassi" default as the captions in ParametrosTelaModel.
    /// </summary>
    public class TblVwResultado
    {
        public string tituloColuna9 { get; set; } = "Chassi";
    }

    public class LegendaModel
    {
        public string Cor { get; set; }
        public string Descricao { get; set; }
    }
}
