/*
 * Validates part requisitions and returns on a workshop order (OS), and also prepares the
 * requisition/return screen, lists the mechanics that can be picked, and builds an order's
 * printable PDF. Each validator reads its rows through DbContext and rejects a request by throwing
 * BeltaroParametrosRequestInvalidos with a message for the user. ValidaQuantidadeDevolucao is the
 * only one that returns a value, true, once no check has thrown. The mechanic and warranty checks
 * share one gate: the OS service type must be 'G', or 'C' when GerMarcaModulo reports brand 'SCA'.
 * ObtemMultiploVenda supplies the sale multiple used in the quantity arithmetic, and
 * BuscaNroCheckin supplies the check-in number that ImpressaoOSLornerenMotos passes to the PDF
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.DTO.Interfaces.Mobile;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Model;
using MelveLin.Utils.CNPComponentes;
using BeltaroExceptionManager = MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo;

public partial class OfiOrdemServicoModulo
{
    /// <summary>
    /// Returns the NF situation of a Scania solicitation. It returns "A" without querying when
    /// closing an OS by solicitation is off for the dealer or when either key is not positive.
    /// </summary>
    private string RetornaSituacaoNfSolicitacaoScania(int empresa, int revenda, long contato, int nroSolicitacao)
    {
        if(funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda) && contato > 0 && nroSolicitacao > 0)
        {

            // COALESCE turns a null SITUACAO_NF into 'A', the same value returned below when the
            // lookup is skipped.
            string query = @"select COALESCE(OS.SITUACAO_NF, 'A') 
                                  from OFI_SOLICITACAO OS 
                                  where OS.EMPRESA = :empresa
                                  and OS.REVENDA = :revenda 
                                  and OS.CONTATO = :contato 
                                  and OS.NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.Obter<string>(query, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao
            });
        }
        return "A";
    }

    /// <summary>
    /// Rejects a part return in two cases. The first is when any OFI_PECA_OS row for this OS, stock
    /// item and launch number (TIPO_LANCAMENTO = 1) carries an individual discount. The second,
    /// only when parameter DevolucaoPecasMecDif is "S", is when none of those rows belongs to the
    /// given mechanic.
    /// </summary>
    private void ValidaDevolucaoPecaMecanico(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiParametroCompletoModel dtsParametro, int empresa, int revenda, int mecanico)
    {
        bool descontoPeca = false;
        bool mecExistente = false;
        string sql = @"Select MECANICO as Mecanico, VAL_DESCONTO as ValDesconto from OFI_PECA_OS
                                                  where EMPRESA =:empresa 
                                                  and REVENDA = :revenda 
                                                  and NRO_OS =  :NroOs
                                                  and ITEM_ESTOQUE =:ItemEstoque
                                                  and NRO_LANCAMENTO =:NroLancamento 
                                                  and TIPO_LANCAMENTO = 1";
        var mecOs = DbContext.ObterLista<MecanicoDescontoAuxModel>(sql, new
        {
            Empresa = empresa,
            Revenda = revenda,
            NroOs = dtsPecasDisponiveis.NroOs,
            ItemEstoque = dtsPecasDisponiveis.ItemEstoque,
            NroLancamento = dtsPecasDisponiveis.NroLancamento
        });
        // One pass sets both flags, and a match on any single row is enough, so repeated rows for
        // the same mechanic change nothing.
        foreach (var prod in mecOs)
        {
            if (mecanico == prod.Mecanico)
            {
                mecExistente = true;
            }
            if (prod.ValDesconto > 0)
            {
                descontoPeca = true;
            }
        }
        // The discount check runs first, so a discounted part gets the discount message even if
        // the mechanic would also fail. With no rows at all both flags stay false, and the outcome
        // then depends only on the parameter.
        if (descontoPeca)
        {
            throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("A peça selecionada possui desconto individual lançado, este desconto será zerado.");
        }
        if (!mecExistente)
        {
            if (dtsParametro.DevolucaoPecasMecDif.ToString() == "S")
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("O item não foi requisitado pelo mecânico informado.");
            }
        }
    }
    /// <summary>
    /// Checks the mechanic against the OS services in progress (SITUACAO 'E'). If the mechanic owns
    /// one of them nothing happens; otherwise the branch taken depends on whether the OS has any
    /// in-progress service at all.
    /// </summary>
    private void ValidaQuantidadeRequisicao(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiParametroCompletoModel dtsParametro, int empresa, int revenda, int mecanico)
    {
        bool fechamentoMec = false;
        string sql = @"Select SOS.NRO_OS as NroOs, SOS.MECANICO as Mecanico  from OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS
                                          where SOS.EMPRESA =:empresa 
                                          and SOS.REVENDA =:revenda 
                                          and SOS.NRO_OS =:NroOs
                                          and SOS.SITUACAO = 'E'
                                          and TS.EMPRESA = SOS.EMPRESA
                                          and TS.REVENDA = SOS.REVENDA
                                          and TS.TIPO_SERVICO = SOS.TIPO_SERVICO";
        var mecOs = DbContext.ObterLista<MecanicoNroOsAuxModel>(sql, new
        {
            Empresa = empresa,
            Revenda = revenda,
            NroOs = dtsPecasDisponiveis.NroOs
        });
        foreach (var prod in mecOs)
        {
            if (mecanico == prod.Mecanico)
            {
                fechamentoMec = true;
            }
        }
        // An empty result means the OS has no service in progress and leads to the "no service in
        // progress" check. Rows that exist but belong to other mechanics lead to the "different
        // mechanic" check below.
        if (!fechamentoMec && mecOs.Count == 0)
        {
            ValidaQuantidadeRequisicaoMec(dtsPecasDisponiveis, dtsParametro, empresa, revenda);
        }
        else if (!fechamentoMec)
        {
            ValidaQuantidadeRequisicaoBloc(dtsPecasDisponiveis, dtsParametro, empresa, revenda);
        }
    }
    /// <summary>
    /// With BloquearOsMecanico "S" every OS is blocked, and with "G" only warranty-type OS ('G', or
    /// 'C' on brand 'SCA') are blocked. Any other value lets the requisition through.
    /// </summary>
    private void ValidaQuantidadeRequisicaoMec(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiParametroCompletoModel dtsParametro, int empresa, int revenda)
    {
        if (dtsParametro.BloquearOsMecanico.ToString() == "S")
        {
            throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Mecânico não possui serviço em andamento");
        }
        if (dtsParametro.BloquearOsMecanico.ToString() == "G")
        {
            if (dtsPecasDisponiveis.TipoServicoOs.ToString() == "G" || (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA" && dtsPecasDisponiveis.TipoServicoOs.ToString() == "C"))
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Mecânico não possui serviço em andamento");
            }
        }
    }
    /// <summary>
    /// Uses the same parameter rules as ValidaQuantidadeRequisicaoMec and differs only in its
    /// message. It is used when other mechanics do have services in progress on the OS.
    /// </summary>
    private void ValidaQuantidadeRequisicaoBloc(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiParametroCompletoModel dtsParametro, int empresa, int revenda)
    {
        if (dtsParametro.BloquearOsMecanico.ToString() == "S")
        {
            throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Mecânico diferente do mecânico informado do C.D.T.");
        }
        if (dtsParametro.BloquearOsMecanico.ToString() == "G")
        {
            if (dtsPecasDisponiveis.TipoServicoOs.ToString() == "G" || (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA" && dtsPecasDisponiveis.TipoServicoOs.ToString() == "C"))
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Mecânico diferente do mecânico informado do C.D.T.");
            }
        }
    }

    /// <summary>
    /// When BloquearReqPecaGar is "S" and the OS is warranty-type, a part whose service type is
    /// productive may only be requisitioned while the OS has an in-progress service of a warranty
    /// service type. Otherwise the request is refused.
    /// </summary>
    private void ValidaBloquearPecaGar(OfiPecaDisponivelPorOs dtsPecasDisponiveis, OfiParametroCompletoModel dtsParametro, int empresa, int revenda)
    {
        if (dtsParametro.BloquearReqPecaGar.ToString() == "S")
        {
            if (dtsPecasDisponiveis.TipoServicoOs.ToString() == "G" || (GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA" && dtsPecasDisponiveis.TipoServicoOs.ToString() == "C"))
            {
                // Returns rows only when TipoServico is flagged PRODUTIVO = 'S', so a
                // non-productive service type skips the second query and passes.
                string sql = @"SELECT PRODUTIVO as Produtivo FROM OFI_TIPO_SERVICO 
                                                   WHERE EMPRESA =:empresa 
                                                    AND REVENDA =:revenda 
                                                    AND TIPO_SERVICO =:TipoServico
                                                    AND PRODUTIVO = 'S'
                ";
                var mecOs = DbContext.ObterLista<ProdutivoAuxModel>(sql, new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    TipoServico = dtsPecasDisponiveis.TipoServico
                });
                if (mecOs.Count > 0)
                {
                    // The IN list becomes ('G'), or ('G','C') for brand 'SCA'. Only that fixed
                    // literal is concatenated while the keys stay bind parameters, and the rows
                    // are read only to be counted.
                    sql = @"SELECT SOS.* FROM OFI_SERVICO_OS SOS, OFI_TIPO_SERVICO TS " +
                            " WHERE SOS.EMPRESA =:empresa " +
                            " AND SOS.REVENDA =:revenda " +
                            " AND SOS.NRO_OS =:NroOs" +
                            " AND SOS.SITUACAO = 'E'" +
                            " AND TS.EMPRESA = SOS.EMPRESA" +
                            " AND TS.REVENDA = SOS.REVENDA" +
                            " AND TS.TIPO_SERVICO = SOS.TIPO_SERVICO" +
                            " AND TS.TIPO_SERVICO_OS IN ('G'"+
                            ((GerMarcaModulo.ObterMarca(empresa, revenda) == "SCA") ? ",'C'" : "")+")";
                    mecOs = DbContext.ObterLista<ProdutivoAuxModel>(sql, new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        NroOs = dtsPecasDisponiveis.NroOs
                    });
                    if (mecOs.Count == 0)
                    {
                        throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Requisição de peças bloqueada. A O.S. não possui serviço do tipo garantia em andamento.");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Validates a returned quantity and returns true whenever nothing is thrown. Outside Simova
    /// integration, a non-positive quantity skips every check and also returns true.
    /// </summary>
    public bool ValidaQuantidadeDevolucao(ParamQuantidadeDevolucaoModel request, IDbTransaction transaction = null)
    {
        var item = request.ItemEstoque;
        // Outside Simova, valida is true only for a positive quantity, so zero or negative input
        // bypasses the checks further down.
        var valida = request.Quantidade > 0;
        double multiplo;
        double quantidadeBanco; int quantidadeInt; int cast;
        var quantidade = request.Quantidade;

        if (!request.IntegracaoSimova)
        {
            multiplo = ObtemMultiploVenda(request.Empresa, item);
            // Multiplying by 1000 turns quantities with up to three decimals into integers for the
            // modulo test.
            quantidadeBanco = quantidade * 1000;
            if (multiplo > 1)
            {
                quantidadeBanco *= multiplo;
            }

            var k = (int)quantidadeBanco;
            quantidadeInt = (int)(multiplo * 1000);
            // With multiple 0.5, quantity 0.75 gives 750 % 500 = 250 and is rejected, while 1.5
            // gives 1500 % 500 = 0 and passes. A multiple above 1 also scales k: with multiple 2,
            // quantity 1.5 gives 3000 % 2000 = 1000 (rejected) and 3 gives 6000 % 2000 = 0. With
            // the 0.001 fallback quantidadeInt is 1, so any quantity passes.
            cast = k % quantidadeInt;

            if (quantidade > 0 && cast > 0)
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("[Erro 2290] Quantidade informada inválida.");
            }
        }
        else
        {
            // Simova integration skips the multiple test and validates QuantidadeDevolvidaSimova
            // instead of Quantidade, always running the checks below.
            valida = true;
            quantidade = request.QuantidadeDevolvidaSimova;
        }

        if (valida)
        {
            if (quantidade <= 0)
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("[Erro 2290] Quantidade informada inválida.");
            }
            // The quantity must match QuantidadeDisponivel within 0.005 in either direction. With
            // 4 available, 3.99 and 4.01 are both refused and 4.004 passes.
            if (Math.Abs(quantidade - request.QuantidadeDisponivel) > 0.005)
            {
                throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos("Quantidade informada não pode ser maior que a quantidade requisitada na O.S.");
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the sale multiple of the item's unit of measure, taken from the first row found. A
    /// zero multiple becomes 1, and a missing row yields 0.001, which makes the modulo test accept
    /// any quantity.
    /// </summary>
    private double ObtemMultiploVenda(int empresa, int itemEstoque)
    {
        string sql = @"SELECT PUN.MULTIPLO_VENDA  as MultiploVenda
                                FROM PEC_ITEM_ESTOQUE PIE 
                                INNER JOIN PEC_UNIDADE_MEDIDA PUN ON (PIE.UNIDADE_MEDIDA = PUN.UNIDADE_MEDIDA) 
                                WHERE PIE.EMPRESA =:empresa 
                                 AND PIE.ITEM_ESTOQUE =:itemEstoque ";
        var resp = DbContext.ObterLista<MultiploVendaAuxModel>(sql, new { empresa = empresa, itemEstoque = itemEstoque });
        double ret;
        if (resp.Count > 0)
        {
            if (Math.Abs(resp[0].MultiploVenda) < Double.Epsilon)
            {
                ret = 1;
            }
            else
            {
                ret = resp[0].MultiploVenda;
            }
        }
        else
        {
            ret = 0.001;
        }
        return ret;
    }


    /// <summary>
    /// Builds the starting state of the requisition/return screen: the Renault new-warranty flag,
    /// lost-sale registration on item removal, the user's linked mechanic and the
    /// close-by-solicitation flag. It throws when that mechanic has status 2.
    /// </summary>
    public InicializaTelaReqDevResponse InicializaTelaReqDev(int empresa, int revenda, int usuario)
    {
        OfiMecanicoModulo ofiMecanico = new OfiMecanicoModulo();
        InicializaTelaReqDevResponse ret = new();

        // These defaults hold unless a branch below overrides them: no mechanic, an editable
        // field, no Renault new warranty and no lost-sale registration.
        ret.Mecanico = null;
        ret.MecanicoAtivado = true;
        ret.NovaGarantiaRenault = "N";
        ret.RegistraVendaPerdidaOS = false;

        var marca = GerMarcaModulo.ObterMarca(empresa, revenda);
        var parametroBase = new OfiParametroBaseModel
        {
            Empresa = empresa,
            Revenda = revenda
        };

        OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        var registros = ofiParametroModulo.ObterRegistroOfiParametro(parametroBase);
        //-- Novo Processo Garantia Renault
        if (marca == "RENA")
        {
            // # Verifica se o parametro para o uso do Novo Processo Garantia Renault
            var query = @"SELECT NOVA_GARANTIA as NovaGarantia FROM REN_PARAMETRO 
                                                   WHERE EMPRESA =:empresa
                                                    AND REVENDA =:revenda ";
            var resul = DbContext.ObterLista<NovaGarantiaAuxModel>(query, new { Empresa = empresa, Revenda = revenda });
            // Only the first REN_PARAMETRO row is read; without one the "N" default stays.
            if (resul.Count > 0)
            {
                ret.NovaGarantiaRenault = resul[0].NovaGarantia;
            }
        }
        //Registrar Venda Perdida ao Remover Item da Os
        MelveLin.Utils.Geral.GerProjetosModulo gerProjetosModulo = new(DbContext);
        var gerRevenda = new GerRevendaModulo(empresa, revenda);
        // The brand type is passed as its first character, or null when TipoMarca is null or
        // empty. Only when UtilizaLeadsNok is true can RegistrarVpRemoverItemOs = "S" turn
        // lost-sale registration on.
        if (gerProjetosModulo.UtilizaLeadsNok(empresa, revenda, usuario, gerRevenda.Marca, gerRevenda.TipoMarca != null && gerRevenda.TipoMarca != "" ? gerRevenda.TipoMarca[0] : null, false))
        {
            // ## Se utilizar o projeto e parametro Registrar Venda Perdida ao Remover Item da Os
            ret.RegistraVendaPerdidaOS = registros.RegistrarVpRemoverItemOs.ToString() == "S";
        }

        // # Buscar mecânico incluído na Os caso não seja TOYO
        var mecanico = ofiMecanico.MecanicoUsuario(empresa, revenda, usuario);
        // For brand "TOYO" the mechanic looked up above is ignored, so the field stays editable
        // and empty.
        if (marca != "TOYO")
        {
            if (mecanico > 0)
            {
                ret.Mecanico = mecanico;
                // A user linked to a mechanic gets that mechanic fixed, with the field disabled.
                // Status 2 is reported as "Demitido" and stops the screen with an exception.
                ret.MecanicoAtivado = false;
                var mec = ofiMecanico.ObterOfiMecanico(empresa, revenda, Convert.ToInt32(mecanico));
                if (mec.Status == 2)
                {
                    throw new BeltaroExceptionManager.BeltaroParametrosRequestInvalidos(string.Format("O mecânico está com status de: [{0}]", "Demitido"));
                }
            }
        }

        ret.EncerrarOSPorSolicitacao = funcoesGerais.EncerrarOsPorSolicitacaoScania(empresa, revenda);

        return ret;
    }

    /// <summary>
    /// Runs a mechanic picker for the filter's company and dealer and returns the executed
    /// SelRegistro. It always excludes status 2, and it also excludes non-productive mechanics
    /// unless ReqPecasMecanicoImprod is 'S'.
    /// </summary>
    public SelRegistro SelRegistroMecanicoFiltro(OfiMecanicoModulo pFiltro, string campoChave = "Mecanico;Nome", bool pMultiplaEscolha = true, string orderBy = "MECANICO")
    {
        var parametrosSistemaBase = new OfiParametroBaseModel
        {
            Empresa = pFiltro.Empresa,
            Revenda = pFiltro.Revenda
        };

        OfiParametroModulo ofiParametroModulo = new OfiParametroModulo();
        var registros = ofiParametroModulo.ObterRegistroOfiParametro(parametrosSistemaBase);
        string condicaoAdicional = "";
        if (registros.ReqPecasMecanicoImprod == 'S')
        {
            condicaoAdicional = " and STATUS <> 2 "; //Demitido
        }
        else
        {
            condicaoAdicional = " and PRODUTIVO = 'S' AND STATUS <> 2 ";
        }
        // orderBy is spliced into the SQL text, so an empty value, or one with anything other than
        // letters, digits, underscore, dot, comma and space, falls back to "MECANICO".
        if (string.IsNullOrWhiteSpace(orderBy) || !Regex.IsMatch(orderBy, @"^[A-Za-z0-9_., ]+$"))
        {
            orderBy = "MECANICO";
        }
        var commandtext = $@" select MECANICO,
                                    NOME
                               from OFI_MECANICO
                              where EMPRESA = {pFiltro.Empresa}
                                and REVENDA = {pFiltro.Revenda}
                                {condicaoAdicional}
                           order by {orderBy} ";
        // Keys are numeric (fChaveTipoString false) and are joined with "." between fields and ","
        // between records; Nome is the description column.
        SelRegistro selRegistro = new SelRegistro()
        {
            fChaveTipoString = false,
            fCampoChave = campoChave,
            fCampoDescricao = "Nome",
            fSeparadorCampo = ".",
            fSeparadorRegistro = ",",
            fMultiplaEscolha = pMultiplaEscolha,
            fCommandText = commandtext,
            Colunas = new String[] {
                        "Mecanico",
                        "Nome"
                    },
            fIndice = 0,
            fSelecionados = pFiltro.Selecionados
        };
        selRegistro.execute();
        return selRegistro;
    }
    //#ImpressaoOSLornerenMotos

    public ImpressaoOSLornerenMotosModel ImpressaoOSLornerenMotos(int empresa, int revenda, int nroOs, IMobileCheckinOficinaModulo _mobileCheckinOficinaModulo)
    {
        // Returns the OS's printable PDF as bytes, taken from the express-service PDF for express
        // orders and from the PDF of the check-in linked to the OS contact otherwise.
        string retFileName = string.Empty;
        bool isExpresso = false;

        string servExpresso = (new OfiParametroModulo()).ObterParametroOficina(empresa, revenda, "OS_SERV_EXPRESSO");
        // When the dealer parameter OS_SERV_EXPRESSO is "T", an OS with at most one service counts
        // as express. Otherwise the OS's own OS_SERV_EXPRESSO column must be "S".
        if (servExpresso == "T")
        {
            isExpresso = new OfiServicoOSModulo().ObterQuantidadeServicos(empresa, revenda, nroOs) <= 1;
        }
        else
        {
            var sql = @"SELECT OS_SERV_EXPRESSO FROM OFI_ORDEM_SERVICO WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs";
            isExpresso = DbContext.ObterScalar<string>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs
            }) == "S";
        }

        //busca a cópia completa da OS
        if (isExpresso)
        {
            retFileName = _mobileCheckinOficinaModulo.GeraPdfAtendimentoExpresso(empresa, revenda, nroOs, false);
        }
        else
        {
            //associa o nro_checkin
            int nroCheckIn = BuscaNroCheckin(empresa, revenda, nroOs.ToString());

            // Without a check-in (0) no PDF is generated, so Arquivo comes back null with
            // IsServicoExpresso false.
            if (nroCheckIn != 0)
            {
                retFileName = _mobileCheckinOficinaModulo.GeraPdfCheckin(empresa, revenda, nroCheckIn);
            }
        }
        // The generators return a file path, and the whole file is read into Arquivo; an empty
        // path leaves it null.
        return new ImpressaoOSLornerenMotosModel()
        {
            Arquivo = !String.IsNullOrEmpty(retFileName) ? File.ReadAllBytes(retFileName) : null,
            IsServicoExpresso = isExpresso
        };
    }

	/// <summary>
	/// Returns the NRO_CHECKIN of the MOB_CHECKIN row with the same company, dealer and contact as
	/// the OS. It returns 0 when nroOs is null or empty or when the query yields null.
	/// </summary>
	public int BuscaNroCheckin(int empresa, int revenda, string nroOs)
    {
        if (string.IsNullOrEmpty(nroOs))
        {
            return 0;
        }

        var sql = @"select MC.NRO_CHECKIN
                          from OFI_ORDEM_SERVICO OS
                         inner join MOB_CHECKIN MC on (OS.EMPRESA = MC.EMPRESA and
                                                      OS.REVENDA = MC.REVENDA and
                                                      OS.CONTATO = MC.CONTATO)
                         where OS.EMPRESA = :empresa
                           and OS.REVENDA = :revenda
                           and OS.NRO_OS = :nroOs";

        return DbContext.ExecuteScalar<int?>(sql, new { @empresa = empresa, @revenda = revenda, @nroOs = nroOs }) ?? 0;
    }

}
