/*
 * Three data holders for a detailed query. DadosAcompanhamentoOsModel pairs a Chassi string with
 * an integer NroOs. ItemModel and ServicoModel have exactly the same four properties, an integer
 * Lcto plus three strings, but share no base type. Code that treats them alike has to map each one
 * separately.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaHistPassConversao
{
    public class DadosAcompanhamentoOsModel
    {
        #region * Propriedades *
        public string Chassi { get; set; }
        public int NroOs { get; set; }
        #endregion
    }

    public class ItemModel
    {
        #region * Propriedades *
        public int Lcto { get; set; }
        public string Codigo { get; set; }
        public string CodigoComplemento { get; set; }
        public string Descricao { get; set; }


        #endregion
    }

    public class ServicoModel
    {
        #region * Propriedades *
        public int Lcto { get; set; }
        public string Codigo { get; set; }
        public string CodigoComplemento { get; set; }
        public string Descricao { get; set; }
        #endregion
    }
}
