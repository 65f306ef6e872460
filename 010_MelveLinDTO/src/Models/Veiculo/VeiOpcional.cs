/*
 * Maps the VEI_OPCIONAL table through VeiOpcional and offers lighter shapes: VeiOpcionalModel with
 * a description, a two-field listing model, and a request holding Empresa with a Selecionados
 * string.
 */
using Swashbuckle.AspNetCore.Filters;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    [Table("VEI_OPCIONAL")]
    public class VeiOpcional
    {
        [Column("OPCIONAL")]
        public int Opcional { get; set; }

        [Column("DES_OPCIONAL")]
        public string DesOpcional { get; set; }

        [Column("OPCIONAL_WEB_USADOS")]
        public int? OpcionalWebUsados { get; set; }

        [Column("TORRE")]
        public string Torre { get; set; }

        [Column("ID_ICARROS")]
        public long? IdIcarros { get; set; }
    }

    public class VeiOpcionalModel
    {
        public int Opcional { get; set; }
        public string Descricao { get; set; }

        public int? OpcionalWebUsados { get; set; }
        /// <summary>
        /// Torre is char? here but a string column in VeiOpcional, so only one character carries
        /// over. Likewise, IdICarros is int? against the entity's long?, so ids above int.MaxValue
        /// do not fit.
        /// </summary>
        public char? Torre { get; set; }
        public int? IdICarros { get; set; }
    }

    public class VeiOpcionalSimplesModel
    { 
        public int Opcional { get; set; }
        public string Descricao { get; set; }
    }

    public class SelRegistroOpcionalRequest
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
