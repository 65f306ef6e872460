namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Kind of canonical record exchanged with the retreading exchange. The values are explicit
    /// from 0, so they must not be renumbered.
    /// </summary>
    public enum Canonico : int
    {
        CadastroCliente = 0,
        LimiteCredito = 1,
        CadastroGrupoItem = 2,
        CadastroItem = 3,
        MovimentoEstoque = 4,
        Pedido = 5,

        // Names the integration modules log under: each is the canonical record of the table or
        // flow it names.
        JUN_CLIENTE = CadastroCliente,
        JUN_GRUPO_PECAS = CadastroGrupoItem,
        JUN_ITEM_ESTOQUE = CadastroItem,
        PRO = MovimentoEstoque,
        ECANPECBeltaro = Pedido
    }
}
