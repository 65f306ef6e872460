/*
 * Extends the kit key of PecPecasKitBaseModel with column-mapped Revenda, Usuario, a selected-list
 * flag and IndiceItem. CodigoOrigem is nullable, so it may be absent.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class DeletePecasKitModel : PecPecasKitBaseModel
    {
        [Column("REVENDA")]
        public int Revenda { get; set; }
        
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Column("EXCLUIR_LISTA_SELECIONADA")]
        public bool ExcluiListaSelecionada { get; set; }

        [Column("INDICE_ITEM")]
        public int IndiceItem { get; set; }

        [Column("CODIGO_ORIGEM")]
        public int? CodigoOrigem { get; set; }
    }
}
