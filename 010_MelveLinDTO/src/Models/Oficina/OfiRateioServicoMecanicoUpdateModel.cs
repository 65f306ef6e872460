/*
 * Flattens an apportionment update into one object holding the new values plus the Id the record
 * had before, so the old and new keys travel together.
 */
namespace MelveLin.DTO.Models.Oficina;

public class OfiRateioServicoMecanicoUpdateModel : OfiRateioServicoMecanicoModel
{
    public long OriginalId { get; set; }

    public OfiRateioServicoMecanicoUpdateModel(OfiRateioServicoMecanicoModel registroBase, OfiRateioServicoMecanicoBaseModel registroOriginal)
    {
        // OriginalId comes from the original key and Id from the new values; the two differ only
        // when the key itself changes.
        OriginalId = registroOriginal.Id;
        Id = registroBase.Id;
        Empresa = registroBase.Empresa;
        Revenda = registroBase.Revenda;
        Contato = registroBase.Contato;
        NroSolicitacao = registroBase.NroSolicitacao;
        NroLancamento = registroBase.NroLancamento;
        Mecanico = registroBase.Mecanico;
        Usuario = registroBase.Usuario;
        Percentual = registroBase.Percentual;
    }
}
