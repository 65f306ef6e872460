/*
 * Maps a kit row to database columns; each Column attribute fixes the column name, so renaming a
 * property doesn't change which column it reads.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiKitAcessorioModel : VeiKitAcessorioBaseModel
    {
        [Column("KIT")]
        public int Kit { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("DES_KIT")]
        public string DesKit { get; set; }
    }
}
