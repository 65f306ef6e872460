
/*
 * Positional record that carries both an AntigoServico and a Servico code, with TempoPadrao and
 * Quantidade, keyed by Empresa, Revenda and NroOs, and compared by value.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosAtualizaItemServico(int Empresa, 
                                        int Revenda, 
                                        double TempoPadrao, 
                                        int NroOs,
                                        int AntigoServico, 
                                        int Servico, double Quantidade);
