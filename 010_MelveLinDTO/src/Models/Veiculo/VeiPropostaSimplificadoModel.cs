/*
 * Summarises a proposal for a list.
 */
using MelveLin.DTO.Enums;
using MelveLin.Utils.Enums;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaSimplificadoModel
    {
        public int Revenda { get; set; }

        public int Proposta { get; set; }

        public int Contato { get; set; }

        public string? Modelo { get; set; }

        public string? Veiculo { get; set; }

        public string? Vendedor { get; set; }

        public DateTime Emissao { get; set; }

        [JsonIgnore]
        public int CodigoSituacao { get; set; }

        /// <summary>
        /// Finds the first SituacaoVeiPropostaEnum option whose Valor equals CodigoSituacao and
        /// returns its Descricao; a code with no match gives "Valor padrão". Because CodigoSituacao
        /// is JSON-ignored, only this text is serialized.
        /// </summary>
        public string Situacao => EnumExtension.ObterOpcoesSelectDeEnum<SituacaoVeiPropostaEnum>().FirstOrDefault(x => x.Valor == CodigoSituacao)?.Descricao ?? "Valor padrão";

        public int Pedido { get; set; }
    }
}
