
/*
 * Immutable positional record that joins the Empresa, Revenda, NroOs and NroLancamento keys with
 * TempoPadrao, a Servico code and a Descricao string, and compares by value.
 */
namespace MelveLin.DTO.Interfaces.Oficina;

public record DadosAtualizaServicoOs(int Empresa, 
                                    int Revenda, 
                                    int NroOs, 
                                    int NroLancamento, 
                                    double TempoPadrao, 
                                    int Servico, 
                                    string Descricao);
