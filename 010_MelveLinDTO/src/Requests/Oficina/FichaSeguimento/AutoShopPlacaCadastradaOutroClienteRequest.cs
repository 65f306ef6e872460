/*
 * Reuses every field of AutoShopFichaSeguimentoRequest and adds a confirmation passed as free
 * text.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class AutoShopPlacaCadastradaOutroClienteRequest : AutoShopFichaSeguimentoRequest
    {
        public string ConfirmacaoAlteracaoDeProprietario { get; set; }
    }
}
