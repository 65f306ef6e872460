/*
 * Supplies the fixed code-and-description lists that fill client-registration selectors, plus a
 * set of single-client lookups against FAT_CLIENTE and its related tables. Each list method builds
 * a new list on every call, so a caller can add or remove items without affecting other callers.
 * TipoCli is the only list that also reads the database, appending extra tiers when a parameter
 * enables them. The query methods bind values through anonymous objects whose property names match
 * the colon-prefixed placeholders. LeDadosClienteQuestionario and ObterISSQNRetido validate input
 * and raise BeltaroException, while the other lookups return whatever DbContext yields.
 */
using Dapper;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Sales-contact channels keyed by single letters; the list order is the display order,
        /// starting with the "do not contact" option.
        /// </summary>
        public List<TipoGenericoModel> TipoContatoVenda()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "N", Descricao = "Não contatar"},
                new TipoGenericoModel { Codigo = "C", Descricao = "Carta"},
                new TipoGenericoModel { Codigo = "P", Descricao = "Pessoal"},
                new TipoGenericoModel { Codigo = "T", Descricao = "Telefone"},
                new TipoGenericoModel { Codigo = "F", Descricao = "Fone"},
                new TipoGenericoModel { Codigo = "E", Descricao = "Email"},
            };

            return listaTipo;
        }

        /// <summary>
        /// Service taxation types: codes are unpadded digits "1".."6", while each description
        /// carries the zero-padded number and a trailing semicolon. The last description also ends
        /// with a space, so comparisons against the text must allow for it.
        /// </summary>
        public List<TipoGenericoModel> TipoTributacaoServicos()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "01 - Tributação no Município;"},
                new TipoGenericoModel { Codigo = "2", Descricao = "02 - Tributação Fora do Município;"},
                new TipoGenericoModel { Codigo = "3", Descricao = "03 - Operação Isenta;"},
                new TipoGenericoModel { Codigo = "4", Descricao = "04 - Operação Imune;"},
                new TipoGenericoModel { Codigo = "5", Descricao = "05 - Operação Suspensa por Decisão Judicial;"},
                new TipoGenericoModel { Codigo = "6", Descricao = "06 - Operação Suspensa por Procedimento Administrativo; "}
            };

            return listaTipo;
        }

        /// <summary>
        /// Three title-abatement modes, where "C" and "D" name an ordering direction and "M" is
        /// manual.
        /// </summary>
        public List<TipoGenericoModel> TipoAbatimentoTitulos()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "C", Descricao = "Crescente"},
                new TipoGenericoModel { Codigo = "D", Descricao = "Decrescente"},
                new TipoGenericoModel { Codigo = "M", Descricao = "Manual"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Parts-policy levels "0" to "4", with description equal to code. The list starts with an
        /// entry whose code and description are both empty, giving a selector a blank first option
        /// ahead of the numbered levels.
        /// </summary>
        public List<TipoGenericoModel> TipoPoliticaPecas()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "", Descricao = ""},
                new TipoGenericoModel { Codigo = "0", Descricao = "0"},
                new TipoGenericoModel { Codigo = "1", Descricao = "1"},
                new TipoGenericoModel { Codigo = "2", Descricao = "2"},
                new TipoGenericoModel { Codigo = "3", Descricao = "3"},
                new TipoGenericoModel { Codigo = "4", Descricao = "4"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Reasons for not withholding, letter-coded. As with TipoPoliticaPecas, the first entry
        /// has an empty code and description. "R" follows "E", so the letters do not run in one
        /// unbroken sequence.
        /// </summary>
        public List<TipoGenericoModel> TipoRelacaoMotivoNaoRetencao()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "", Descricao = ""},
                new TipoGenericoModel { Codigo = "A", Descricao = "A - Decisão Judicial"},
                new TipoGenericoModel { Codigo = "B", Descricao = "B - Medida Liminar Cautelar"},
                new TipoGenericoModel { Codigo = "C", Descricao = "C - Imunidade Tributária"},
                new TipoGenericoModel { Codigo = "D", Descricao = "D - Isenção Tributária"},
                new TipoGenericoModel { Codigo = "E", Descricao = "E - Sociedade de Profissionais Inscrita"},
                new TipoGenericoModel { Codigo = "R", Descricao = "R - Situação Cadastral Ativa"}
            };

            return listaTipo;
        }
        /// <summary>
        /// Public-servant classification: "0" covers both "not a servant" and "no information", "1"
        /// is generic, and "2" to "4" split the generic case by government level.
        /// </summary>
        public List<TipoGenericoModel> TipoServicoPublico()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "0", Descricao = "Não é servidor/Não possui informação"},
                new TipoGenericoModel { Codigo = "1", Descricao = "Servidor Público"},
                new TipoGenericoModel { Codigo = "2", Descricao = "SPF (Servidor Público Federal)"},
                new TipoGenericoModel { Codigo = "3", Descricao = "SPE (Servidor Público Estadual)"},
                new TipoGenericoModel { Codigo = "4", Descricao = "SPM (Servidor Público Municipal)"}
            };

            return listaTipo;
        }


        /// <summary>
        /// Sex options where the first entry, with an empty code, is shown as "Não Informado". A
        /// stored blank therefore maps back to that description.
        /// </summary>
        public List<TipoGenericoModel> TipoSexo()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "", Descricao = "Não Informado"},
                new TipoGenericoModel { Codigo = "F", Descricao = "Feminino"},
                new TipoGenericoModel { Codigo = "M", Descricao = "Masculino"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Forms of address keyed by two-character zero-padded strings, so "1" would not match
        /// "01".
        /// </summary>
        public List<TipoGenericoModel> TipoTratamentoPessoa()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "01", Descricao = "SR."},
                new TipoGenericoModel { Codigo = "02", Descricao = "SRA."},
                new TipoGenericoModel { Codigo = "03", Descricao = "SRTA."}
            };

            return listaTipo;
        }

        /// <summary>
        /// Marital status codes "1" to "9", with three separate married entries that differ by
        /// property regime.
        /// </summary>
        public List<TipoGenericoModel> TipoEstadoCivil()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "Solteiro"},
                new TipoGenericoModel { Codigo = "2", Descricao = "Casado com comunhão de bens"},
                new TipoGenericoModel { Codigo = "3", Descricao = "Casado com comunhão parcial de bens"},
                new TipoGenericoModel { Codigo = "4", Descricao = "Casado com separação de bens"},
                new TipoGenericoModel { Codigo = "5", Descricao = "Viúvo"},
                new TipoGenericoModel { Codigo = "6", Descricao = "Desquitado"},
                new TipoGenericoModel { Codigo = "7", Descricao = "Divorciado"},
                new TipoGenericoModel { Codigo = "8", Descricao = "Separado"},
                new TipoGenericoModel { Codigo = "9", Descricao = "Outros"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Residence tenure; the same three codes and descriptions as TipoSede, but each method
        /// returns its own list.
        /// </summary>
        public List<TipoGenericoModel> TipoResidencia()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "A", Descricao = "Alugada"},
                new TipoGenericoModel { Codigo = "F", Descricao = "Financiada"},
                new TipoGenericoModel { Codigo = "P", Descricao = "Própria"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Education levels. "Técnico" has code "9" yet sits between "2" and "3", so the display
        /// order differs from numeric code order. Sorting by Codigo would move it to the end.
        /// </summary>
        public List<TipoGenericoModel> TipoFormacaoAcademica()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "Fundamental"},
                new TipoGenericoModel { Codigo = "2", Descricao = "Nivel Médio"},
                new TipoGenericoModel { Codigo = "9", Descricao = "Técnico"},
                new TipoGenericoModel { Codigo = "3", Descricao = "Superior Incompleto"},
                new TipoGenericoModel { Codigo = "4", Descricao = "Superior Completo"},
                new TipoGenericoModel { Codigo = "5", Descricao = "Pós-Graduado"},
                new TipoGenericoModel { Codigo = "6", Descricao = "Mestrado"},
                new TipoGenericoModel { Codigo = "7", Descricao = "Doutorado"},
                new TipoGenericoModel { Codigo = "8", Descricao = "Pós-Doutorado"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Occupation codes "01" to "16" as two-digit strings, listed in code order; "07"
        /// ("Outros") sits in the middle rather than last.
        /// </summary>
        public List<TipoGenericoModel> TipoOcupacao()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "01", Descricao = "Empresário"},
                new TipoGenericoModel { Codigo = "02", Descricao = "Assalariado"},
                new TipoGenericoModel { Codigo = "03", Descricao = "Autônomo"},
                new TipoGenericoModel { Codigo = "04", Descricao = "Profissional Liberal"},
                new TipoGenericoModel { Codigo = "05", Descricao = "Aposentado"},
                new TipoGenericoModel { Codigo = "06", Descricao = "Produtor Rural"},
                new TipoGenericoModel { Codigo = "07", Descricao = "Outros"},
                new TipoGenericoModel { Codigo = "08", Descricao = "Comerciante"},
                new TipoGenericoModel { Codigo = "09", Descricao = "Agricultor"},
                new TipoGenericoModel { Codigo = "10", Descricao = "Dirigente de empresa"},
                new TipoGenericoModel { Codigo = "11", Descricao = "Chefe de equipe"},
                new TipoGenericoModel { Codigo = "12", Descricao = "Empregado"},
                new TipoGenericoModel { Codigo = "13", Descricao = "Operário"},
                new TipoGenericoModel { Codigo = "14", Descricao = "Do lar"},
                new TipoGenericoModel { Codigo = "15", Descricao = "Estudante"},
                new TipoGenericoModel { Codigo = "16", Descricao = "Sem trabalho"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Family income bands in multiples of the minimum wage, codes "1" (up to 5) through "5"
        /// (above 20).
        /// </summary>
        public List<TipoGenericoModel> TipoFaixaSalarialFamilia()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "Até 5 salários mínimos"},
                new TipoGenericoModel { Codigo = "2", Descricao = "De 6 a 10 salários mínimos"},
                new TipoGenericoModel { Codigo = "3", Descricao = "De 11 a 15 salários mínimos"},
                new TipoGenericoModel { Codigo = "4", Descricao = "De 16 a 20 salários mínimos"},
                new TipoGenericoModel { Codigo = "5", Descricao = "Acima de 20 salários mínimos"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Headquarters tenure, with the same alugada/financiada/própria codes as TipoResidencia.
        /// </summary>
        public List<TipoGenericoModel> TipoSede()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "A", Descricao = "Alugada"},
                new TipoGenericoModel { Codigo = "F", Descricao = "Financiada"},
                new TipoGenericoModel { Codigo = "P", Descricao = "Própria"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Nature-of-withholding indicators. Codes "1" to "5" are single digits, but the catch-all
        /// is "99", so code length is not fixed. The descriptions embed the zero-padded number, and
        /// two of them end with a space.
        /// </summary>
        public List<TipoGenericoModel> TipoIndNatRet()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "01-Retenção por Órgãos, Autarquias e Fundações Federais "},
                new TipoGenericoModel { Codigo = "2", Descricao = "02-Retenção por outras Entidades da Administração Pública Federal "},
                new TipoGenericoModel { Codigo = "3", Descricao = "03-Retenção por Pessoas Jurídicas de Direito Privado"},
                new TipoGenericoModel { Codigo = "4", Descricao = "04-Recolhimento por Sociedade Cooperativa"},
                new TipoGenericoModel { Codigo = "5", Descricao = "05- Retenção por Fabricante de Máquinas e Veículos"},
                new TipoGenericoModel { Codigo = "99", Descricao = "99-Outras Retenções"}
            };

            return listaTipo;
        }

        /// <summary>
        /// Credit approval status, listed with "1" (approved) before "0", so the first item is not
        /// the lowest code.
        /// </summary>
        public List<TipoGenericoModel> SituacaoCredito()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "1", Descricao = "Aprovado"},
                new TipoGenericoModel { Codigo = "0", Descricao = "Não Aprovado"},
            };

            return listaTipo;
        }

        /// <summary>
        /// Credit block levels "0" to "5", where "0" means no block and higher codes range up to a
        /// suspended sale.
        /// </summary>
        public List<TipoGenericoModel> BloqueioCredito()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "0", Descricao = "Sem bloqueio"},
                new TipoGenericoModel { Codigo = "1", Descricao = "Crédito normal"},
                new TipoGenericoModel { Codigo = "2", Descricao = "Consultar antes"},
                new TipoGenericoModel { Codigo = "3", Descricao = "Crédito suspenso"},
                new TipoGenericoModel { Codigo = "4", Descricao = "Advogado"},
                new TipoGenericoModel { Codigo = "5", Descricao = "Venda suspensa"},
            };

            return listaTipo;
        }

        /// <summary>
        /// Credit rating "0" (no rating) through "6", with "1" best and "5" worst among the quality
        /// grades, and "6" meaning billing is suspended.
        /// </summary>
        public List<TipoGenericoModel> Conceito()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "0", Descricao = "Sem conceito"},
                new TipoGenericoModel { Codigo = "1", Descricao = "Ótimo"},
                new TipoGenericoModel { Codigo = "2", Descricao = "Bom"},
                new TipoGenericoModel { Codigo = "3", Descricao = "Regular"},
                new TipoGenericoModel { Codigo = "4", Descricao = "Ruim"},
                new TipoGenericoModel { Codigo = "5", Descricao = "Péssimo"},
                new TipoGenericoModel { Codigo = "6", Descricao = "Faturamento suspenso"},
            };

            return listaTipo;
        }

        /// <summary>
        /// Client types. The four letter-coded base types always come back, and the numeric
        /// Ouro/Prata/Bronze tiers are appended only when the parameter for this empresa/revenda
        /// enables them.
        /// </summary>
        public List<TipoGenericoModel> TipoCli(int empresa, int revenda)
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel { Codigo = "E", Descricao = "Especial"},
                new TipoGenericoModel { Codigo = "N", Descricao = "Normal"},
                new TipoGenericoModel { Codigo = "P", Descricao = "Prospecção"},
                new TipoGenericoModel { Codigo = "L", Descricao = "Lista Negra"},
            };

            // MAX over zero matching rows still yields one row with a null, which COALESCE turns
            // into 'N'. The scalar is therefore 'N' both when no CAC_PARAMETRO row exists and when
            // the column is null. MAX also collapses several matching rows into one value.
            var classificaCliente = DbContext.ExecuteScalar<string>(@" SELECT  COALESCE(MAX(CLASSIFICA_CLIENTE_ESPECIAL), 'N')
                                                    FROM    CAC_PARAMETRO
                                                    WHERE   EMPRESA = :Empresa
                                                    AND     REVENDA = :Revenda",
                                                new { Empresa = empresa, Revenda = revenda });

            // Exact, case-sensitive comparison: only "S" adds the tiers. For example, "S" gives 7
            // entries, while "N" or "s" gives 4.
            if (classificaCliente.Equals("S"))
            {
                // Tier codes are digits, so they cannot collide with the letter codes of the base
                // types above.
                listaTipo.Add(new TipoGenericoModel { Codigo = "1", Descricao = "Ouro" });
                listaTipo.Add(new TipoGenericoModel { Codigo = "2", Descricao = "Prata" });
                listaTipo.Add(new TipoGenericoModel { Codigo = "3", Descricao = "Bronze" });
            }

            return listaTipo;
        }


        /// <summary>
        /// Provider service types for one municipality's scheme. Codes jump from "0" to "2" and
        /// skip "1" and "6", and each description repeats its code as a prefix.
        /// </summary>
        public List<TipoGenericoModel> TipoServicoDoPrestadorGoiania()
        {
            var listaTipo = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel() { Codigo = "0", Descricao = "0-Normal" },
                new TipoGenericoModel() { Codigo = "2", Descricao = "2-Imune" },
                new TipoGenericoModel() { Codigo = "3", Descricao = "3-Art. 54 do CTM" },
                new TipoGenericoModel() { Codigo = "4", Descricao = "4-Decisão Judicial" },
                new TipoGenericoModel() { Codigo = "5", Descricao = "5-Simples Nacional" },
                new TipoGenericoModel() { Codigo = "7", Descricao = "7-ISS Estimado" },
                new TipoGenericoModel() { Codigo = "8", Descricao = "8-Não Incidência" },
                new TipoGenericoModel() { Codigo = "9", Descricao = "9-Isento" }
            };
            return listaTipo;
        }

        /// <summary>
        /// Loads the name, phones, e-mails and person type used for questionnaire answers. With
        /// proprietario true, the LGPD block check is skipped and the not-found message says
        /// "proprietario" instead of "cliente".
        /// </summary>
        public ClienteResponderQuestModel LeDadosClienteQuestionario(LeDadosClienteQuestionarioRequest request, bool proprietario = false)
        {
            // Cliente is nullable in the request; a missing code fails fast with status 412 before
            // any database work.
            if (!request.Cliente.HasValue)
            {
                throw new BeltaroException("Campo Código deve ser preenchido para a consulta.", null, 412);
            }

            // The LGPD check uses Empresa, Revenda and Cliente from the request, and a blocked
            // client raises a 412 that points the user to the screen where the block is managed.
            if (!proprietario)
            {
                var clienteLGPDModulo = new FatClienteLGPDModulo();

                if (clienteLGPDModulo.ClienteLgpd(request.Empresa, request.Revenda, request.Cliente.Value))
                {
                    throw new BeltaroException("Cliente bloqueado conforme Função 832 (LGPD) em Faturamento - Manutenção Clientes - Cadastro de Clientes, aba [Dados Adicionais], botão [LGPD].", null, 412);
                }
            }

            // Filters by CLIENTE only; Empresa and Revenda from the request take part in the LGPD
            // check but not in this query.
            string sql = @"select NOME Nome, DDD_TELEFONE DddTelefone, TELEFONE Telefone,DDD_CELULAR DddCelular , CELULAR Celular,
                         E_MAIL_TRABALHO EMailTrabalho, E_MAIL_CASA EMailCasa, FISJUR Fisjur
                   from  FAT_CLIENTE
                   where CLIENTE = :Cliente ";

            // The whole request object is the parameter source, so its Cliente property supplies
            // :Cliente.
            var model = DbContext.Obter<ClienteResponderQuestModel>(sql, request);

            // A null result is turned into a 412 error, so callers never receive a null model from
            // this method.
            if (model == null)
            {
                throw new BeltaroException("Não foi encontrado nenhum " + (proprietario ? "proprietario" : "cliente") + " com este Código.", null, 412);
            }


            return model;
        }

        /// <summary>
        /// Fetches delivery address, phones, category and foreign-client flag for vehicle sales.
        /// The optional transaction lets the read run inside a caller's open transaction.
        /// </summary>
        public ClienteVendaVeiculosModel ObterClienteVendaVeiculos(int cliente, IDbTransaction transaction = null)
        {
            var sql =
                    @"SELECT NOME Nome, 
                                 TIPOVIA_ENTREGA TipoviaEntrega, 
                                 CATEGORIA Categoria, 
                                 LOGRADOURO_ENTREGA LogradouroEntrega, 
                                 COMPLEMENTO_ENTREGA ComplementoEntrega, 
                                 BAIRRO_ENTREGA BairroEntrega, 
                                 MUNICIPIO_ENTREGA MunicipioEntrega, 
                                 UF_ENTREGA UfEntrega, 
                                 RAMAL Ramal, 
                                 TELEFONE Telefone, 
                                 CELULAR Celular, 
                                 DDD_TELEFONE DDDTelefone, 
                                 CLIENTE_ESTRANGEIRO ClienteEstrangeiro, 
                                 CEP_ENTREGA CepEntrega 
                            FROM FAT_CLIENTE 
                           WHERE CLIENTE = :cliente";

            // The result is returned without a null check, so callers must handle an unknown
            // client themselves.
            var model = DbContext.Obter<ClienteVendaVeiculosModel>(sql, new { cliente = cliente }, transaction: transaction);
            return model;
        }

        /// <summary>
        /// Returns the client's delivery UF together with the consumer-final flag of its category.
        /// The query uses an inner join, so a client whose CATEGORIA has no match in
        /// FAT_CATEGORIA_CLIENTE produces no row at all.
        /// </summary>
        public TransacaoSaidaVeiculosModel RetornaTransacaoSaidaVeiculos(int cliente)
        {
            var sql =
                    @"  select FCC.CONSUMIDOR_FINAL ConsumidorFinal,  
                             FCL.UF_ENTREGA UfEntrega
                       from FAT_CLIENTE FCL  
                         inner join FAT_CATEGORIA_CLIENTE FCC on (FCL.CATEGORIA = FCC.CATEGORIA)  
                      where  FCL.CLIENTE = :cliente";

            var model = DbContext.Obter<TransacaoSaidaVeiculosModel>(sql, new { cliente = cliente });
            return model;
        }

        /// <summary>
        /// Gathers the tax-related flags for a client. The left outer join keeps clients that have
        /// no FAT_PESSOA_JURIDICA row: their FPJ columns come back null, while ProdutorRural,
        /// UfEntrega and FisJur still come from FAT_CLIENTE.
        /// </summary>
        public InformacoesClienteModel ObterInformacoesCliente(int codCliente)
        {
            var sql = @"SELECT FPJ.INSCRICAO_ESTADUAL AS InscricaoEstadual, 
                       FPJ.INSCRICAO_SUFRAMA AS InscricaoSuframa, 
                       FPJ.CALCULA_PCC_PECAS AS CalculaPccPecas, 
                       FPJ.CALCULA_PCC_VEICULOS AS CalculaPccVeiculos, 
                       FPJ.INCIDE_PIS_ST AS IncidePisSt,
                       FPJ.INCIDE_COFINS_ST AS IncideCofinsSt,
                       FPJ.INCIDE_CSLL AS IncideCsll,
                       FPJ.VAL_BASE_PCC AS ValBasePcc, 
                       FPJ.EH_ORGAO_PUBLICO AS EhOrgaoPublico,  
                       FC.PRODUTOR_RURAL AS ProdutorRural,     
                       FC.UF_ENTREGA AS UfEntrega,
                       FC.FISJUR AS FisJur
                     from FAT_CLIENTE FC 
                           left outer join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE) 
                    WHERE FC.CLIENTE =  :codCliente ";

            var model = DbContext.Obter<InformacoesClienteModel>(sql, new { codCliente = codCliente });

            return model;
        }

        /// <summary>
        /// Reads the single ACEITA_ALTERACAO_XML flag. The nullable char return type leaves room
        /// for a null column value.
        /// </summary>
        public char? RetornaAceitaAlteracaoXML(int cliente)
        {
            var sql = @"SELECT ACEITA_ALTERACAO_XML
                          FROM FAT_CLIENTE 
                         WHERE CLIENTE = :cliente";
            var valor = DbContext.ExecuteScalar<char?>(sql, new { cliente = cliente });

            return valor;
        }

        /// <summary>
        /// Reads the client's delivery UF. The optional transaction works as in
        /// ObterClienteVendaVeiculos.
        /// </summary>
        public string RetornaUF(int cliente, IDbTransaction transaction = null)
        {
            var sql = @"SELECT UF_ENTREGA
                          FROM FAT_CLIENTE 
                         WHERE CLIENTE = :cliente";
            var valor = DbContext.ExecuteScalar<string>(sql, new { cliente = cliente }, transaction: transaction);

            return valor;
        }

        /// <summary>
        /// Resolves a contact within an empresa/revenda to its client code and name. The inner join
        /// means a contact whose client is absent from FAT_CLIENTE returns no row.
        /// </summary>
        public ClienteNomeModel ConsultaContatoClienteNome(int empresa, int revenda, long contato)
        {
            var sql = @"SELECT CAC.CLIENTE Cliente, 
                            CLI.NOME Nome 
                       FROM CAC_CONTATO CAC 
                      INNER JOIN FAT_CLIENTE CLI ON (CAC.CLIENTE = CLI.CLIENTE) 
                      WHERE CAC.EMPRESA = :empresa
                        AND CAC.REVENDA = :revenda
                        AND CAC.CONTATO = :contato ";
            var response = DbContext.Obter<ClienteNomeModel>(sql, new { empresa = empresa, revenda = revenda, contato = contato });
            return response;
        }

        /// <summary>
        /// Finds the client for a DN through FAT_PESSOA_JURIDICA. When several clients share the
        /// DN, MAX picks the highest code; for example, if clients 120 and 345 share it, 345 is
        /// returned. With no match, MAX yields null, and CLIENTE = NULL matches nothing.
        /// </summary>
        public ClienteNomeModel ConsultaClienteDn(string dn)
        {
            var sql = @"select 
                            CLIENTE Cliente, 
                            NOME Nome
                       from FAT_CLIENTE 
                      where CLIENTE = (select MAX(CLIENTE) CLIENTE 
                                         from FAT_PESSOA_JURIDICA 
                                        where DN = :dn) ";
            var response = DbContext.Obter<ClienteNomeModel>(sql, new { dn = dn });
            return response;
        }

        /// <summary>
        /// Returns the ISS/INSS withholding flags, the withheld ISSQN percentage and the
        /// municipality/UF used for the tax.
        /// </summary>
        public ObterIssqnRetidoResponseModel ObterISSQNRetido(ObterIssqnRetidoRequestModel pFiltro)
        {
            // The existence check runs first, so an unknown code surfaces as "Cliente não
            // encontrado." before the main query is built.
            if (!ExisteCliente(pFiltro.CodigoCliente))
            {
                throw new BeltaroException("Cliente não encontrado.");
            }

            // Both CASE expressions use the same test. ENDERECO_MALA = 1 selects the delivery
            // municipality and UF, and any other value, including null (since NULL = 1 is not
            // true), selects the billing ones. For example, ENDERECO_MALA 0 returns
            // MUNICIPIO_COBRANCA and UF_COBRANCA as a pair.
            var sql = @"SELECT ISENTAR_ISS IsentarIss
	                        ,RETER_INSS ReterInss
	                        ,ICMS_COMO_DESCONTO IcmsComoDesconto
	                        ,CASE 
		                        WHEN ENDERECO_MALA = 1
			                        THEN MUNICIPIO_ENTREGA
		                        ELSE MUNICIPIO_COBRANCA
		                        END Municipio
	                        ,CASE 
		                        WHEN ENDERECO_MALA = 1
			                        THEN UF_ENTREGA
		                        ELSE UF_COBRANCA
		                        END Uf
	                        ,PCT_ISSQN_RETIDO PctIssqnRetido
                        FROM FAT_CLIENTE
                        WHERE CLIENTE = :Cliente";

            // Only CodigoCliente from the filter is bound, to :Cliente.
            return DbContext.Obter<ObterIssqnRetidoResponseModel>(sql, new { Cliente = pFiltro.CodigoCliente });
        }
    }
}
