/*
 * Shapes for vehicle optionals: a full row with a Marcado char, a simpler listing with its
 * OpcionalPub code, and a request pairing a chassis with a Selecionados string whose format is not
 * fixed by this code.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiOpcionaisVeiculo
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        /// <summary>
        /// Opcional is long here but int in VeiOpcionaisVeiculoSimplesModel, so copying it between
        /// them narrows the value.
        /// </summary>
        public long Opcional { get; set; }
        public string Descricao { get; set; }
        public char Marcado { get; set; }
    }

    public class VeiOpcionaisVeiculoSimplesModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public string OpcionalPub { get; set; }
        public string Descricao { get; set; }
    }

    public class SelecionaOpcionaisVeiculoSelRegistro
    {
        public string Chassi { get; set; }
        public string Selecionados { get; set; }
    }
}
