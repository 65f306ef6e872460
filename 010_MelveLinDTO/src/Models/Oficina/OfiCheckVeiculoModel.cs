/*
 * A vehicle check with its date, responsible user and type code.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCheckVeiculoModel : OfiCheckVeiculoBaseModel
    {
        public DateTime DtaRealizacao { get; set; }
        public int UsuResponsavel { get; set; }
        public char Tipo { get; set; }
        /// <summary>
        /// Contato, Empresa and Revenda hide the base properties of the same names, so values set
        /// through a base reference are held separately.
        /// </summary>
        public long Contato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
