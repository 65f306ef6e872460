using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// The radio-button options of the contact screens.
    /// </summary>
    public class CacContatoRadioButtons
    {
        /// <summary>
        /// Why the client could not be reached; the values are the motives CacContatoFAAModulo.BuscaMensagemSemContato words.
        /// </summary>
        public List<TipoModel> ItensRadioClienteSemContato { get; } = new List<TipoModel>
        {
            new TipoModel { Valor = 0, Descricao = "Telefone ocupado" },
            new TipoModel { Valor = 1, Descricao = "Telefone desligado" },
            new TipoModel { Valor = 2, Descricao = "Telefone não existe" },
            new TipoModel { Valor = 3, Descricao = "Telefone não atende" },
            new TipoModel { Valor = 4, Descricao = "Não responde e-mail" }
        };
    }
}
