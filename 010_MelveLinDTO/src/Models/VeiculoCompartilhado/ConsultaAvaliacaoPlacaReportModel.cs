/*
 * Shapes a plate lookup result. ConsultaPlacaModel groups a list of ConsultaAvaliacaoPlacaModel
 * rows under one client code and name, and each row is the simplified evaluation fields plus a
 * Cliente number.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaAvaliacaoPlacaModel : VeiAvaliacaoSimplificadoModel
    {
        public int Cliente { get; set; }
    }

    public class ConsultaPlacaModel
    {
        public List<ConsultaAvaliacaoPlacaModel> Avaliacao { get; set; }
        public int ConsultaCliente { get; set; }
        public string NomeCliente { get; set; }
    }
}
