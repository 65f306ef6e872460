/*
 * Groups boolean switches, one for each of person type, OS service type, service type, department,
 * OS, category, payer source, vehicle type, make, family, model, year and search interval. It also
 * holds flags for recording a contact and sending a message, plus the integer UsuarioVendedor.
 * Every property starts as false or 0 until it is set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ValidacoesGravaContato
    {
        public bool GravaContatoPosVisita { get; set; }

        public bool TipoPessoaLiberado { get; set; }

        public bool TipoServicoOSLiberado { get; set; }

        public bool TipoServicoLiberado { get; set; }

        public bool DepartamentoLiberado { get; set; }

        public bool OSLiberada { get; set; }

        public bool TipoCategoriaLiberado { get; set; }

        public bool FontePagadoraLiberado { get; set; }

        public bool TipoVeiculoLiberado { get; set; }

        public bool MarcaLiberado { get; set; }

        public bool FamiliaLiberado { get; set; }

        public bool ModeloLiberado { get; set; }

        public bool AnoLiberado { get; set; }

        public bool IntervaloPesquisaLiberado { get; set; }

        public int UsuarioVendedor { get; set; }

        public bool GravaContato { get; set; }

        public bool EnviaMensagem { get; set; }
    }
}
