/*
 * Inherits FilialRequest, so CodigoFilial and Bandeira sit at the top level instead of under a
 * Filial property.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CarregarFiltrosConsultaEstoqueRequest : FilialRequest { }
}
