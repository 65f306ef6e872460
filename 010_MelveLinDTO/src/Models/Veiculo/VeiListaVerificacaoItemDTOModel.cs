/*
 * Links a checklist to a verification list per Empresa and Revenda, mapping each property to a
 * named column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiListaVerificacaoItemDTOModel
    {
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Column("LISTA_VERIFICACAO")]
        public int ListaVerificacao { get; set; }
        [Column("CHECKLIST")]
        public int Checklist { get; set; }
        /// <summary>
        /// JsonIgnore keeps Ordem out of Newtonsoft.Json output and input.
        /// </summary>
        [Column("ORDEM")]
        [JsonIgnore]
        public int? Ordem { get; set; }
    }
}
