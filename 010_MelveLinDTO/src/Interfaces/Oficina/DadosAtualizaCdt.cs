
/*
 * Positional record that groups Empresa, Revenda, NroOs, NroLancamento, Servico and TempoPadrao
 * into one immutable value.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosAtualizaCdt(int Empresa, int Revenda, int NroOs, int NroLancamento, int Servico, double TempoPadrao);
