/*
 * Response shape for proposal parameters without a vehicle: four option lists plus the selected
 * category code. The two small classes pair a code with a description.
 */
using MelveLin.DTO.Models.Veiculo;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ParametrosPropostaSemVeiculoResponse
    {
        public List<TipoVendaComCodigo> TipoVenda { get; set; }
        public List<VeiCorModel> Cor { get; set; }
        public List<CategoriaComCodigo> Categoria { get; set; }
        public List<VeiCombustivelModel> Combustivel { get; set; }
        /// <summary>
        /// A plain int reads 0 when not set, while the lists above stay null until assigned.
        /// </summary>
        public int CategoriaSelecionada { get; set; }
    }

    public class CategoriaComCodigo
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Its code is a single char, unlike the int code of CategoriaComCodigo.
    /// </summary>
    public class CombustivelComCodigo
    {
        public char Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
