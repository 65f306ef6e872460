/*
 * Adds no members; it only gives BuscaSelRegistro a distinct type.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorClienteRequest : BuscaSelRegistro
    {
    }
}
