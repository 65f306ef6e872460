/*
 * Keeps the VEI_RENAVE_APROVACAO table, where a vehicle waiting for its RENAVE exit gets a row per
 * empresa and revenda that moves from pending 'P' to approved 'A'. ConsultarEstoqueConfirmado
 * fills the table. It takes the vehicles returned by the zero-km or used module and passes each
 * one to GravaAtualizaProcessoAprovacao, which adds a pending row unless that IdRenave is already
 * present. AtualizaProcessoAprovar and CancelarAprovacao switch the situation after checking the
 * SAIDA_RENAVE flag and the stored invoice, and VerificaProcessoAprovacao throws while a row is
 * still pending. Most statements pick the vehicle by chassi when given, else by placa, and with
 * neither they cover every row of the empresa and revenda.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiRenaveAprovacaoModulo : BaseModulo
    {
        private readonly VeiVeiculoModulo veiculoModulo = new();
        /// <summary>
        /// Tells whether the empresa and revenda use the approval process; read by
        /// MostraAbaAprovacao and VerificaProcessoAprovacao.
        /// </summary>
        private readonly GerRevendaModulo gerRevendaModulo = new();

        public List<RenaveProcessoAprovacaoModel> ConsultaProcessoAprovacao(ObterInfomacoesPesquisaAprovacaoModel pesquisaAprovacaoModel)
        {
            // Columns map to model properties by alias, and SITUACAO becomes text: 'P' gives
            // PENDENTE, while any other value, null included, gives APROVADA.
            var sql = @"select EMPRESA as Empresa, 
                                   REVENDA as Revenda,
                                   CHASSI as Chassi,
                                   PLACA as Placa,
                                   ID_RENAVE as IdRenave,
                                   CASE WHEN SITUACAO = 'P' THEN 'PENDENTE' ELSE 'APROVADA' END AS Situacao,
                                   DATA_SOLICITACAO as DataSolicitacao,
                                   NOTA_FISCAL as NotaFiscal,
                                   USUARIO_APROVADOR as Usuario,
                                   DATA_APROVACAO as DataAprovacao                                    
                              from VEI_RENAVE_APROVACAO
                             where EMPRESA = :Empresa and REVENDA = :Revenda";
            
            // Chassi wins over placa: when both are filled only CHASSI is compared, and when
            // neither is filled the list covers the whole revenda.
            if (!string.IsNullOrEmpty(pesquisaAprovacaoModel.Chassi))
            {
                sql += " and CHASSI = :Chassi";
            }
            else if (!string.IsNullOrEmpty(pesquisaAprovacaoModel.Placa))
            {
                sql += " and PLACA = :Placa";
            }
            // Renave 'Z' without a chassi keeps rows with no plate, and 'U' without a placa keeps
            // rows with no chassi. This matches ConsultarEstoqueConfirmado, which stores zero-km
            // rows by chassi and used rows by placa. Example: Renave 'Z', empty chassi and a
            // filled placa add both PLACA = :Placa and PLACA is null, so no row can match.
            if (String.IsNullOrEmpty(pesquisaAprovacaoModel.Chassi) && pesquisaAprovacaoModel.Renave == "Z")
            {
                sql += " and PLACA is null";
            }
            else if (String.IsNullOrEmpty(pesquisaAprovacaoModel.Placa) && pesquisaAprovacaoModel.Renave == "U")
            {
                sql += " and CHASSI is null";
            }
            if (!string.IsNullOrEmpty(pesquisaAprovacaoModel.Situacao))
            {
                sql += " and SITUACAO = :Situacao";
            }
            // The range filters DATA_APROVACAO, not DATA_SOLICITACAO, and only when both ends are
            // set; a DataInicial on its own adds nothing. BETWEEN includes both ends, and approval
            // dates are written as DateTime.Now.Date, so a range ending on a given day includes
            // approvals of that day.
            if (pesquisaAprovacaoModel.DataInicial != null)
            {
                if (pesquisaAprovacaoModel.DataFinal != null)
                {
                    sql += @" AND
                               DATA_APROVACAO
                         BETWEEN
                               :DataInicial
                          AND
                               :DataFinal";
                }
            }

            // The search model itself is the parameter object, so its Empresa, Revenda, Chassi,
            // Placa, Situacao and date properties bind to the placeholders of the same names.
            return DbContext.ObterLista<RenaveProcessoAprovacaoModel>(sql, pesquisaAprovacaoModel);
        }

        /// <summary>
        /// Acts only when Situacao is 'P', and returns the same message whether or not any row was
        /// added.
        /// </summary>
        public string ConsultarEstoqueConfirmado(ObterInfomacoesPesquisaAprovacaoModel buscaAprovacaoModel)
        {          
            if (buscaAprovacaoModel.Situacao == "P")
            {
                // Zero-km vehicles are recorded by chassi with no placa; any other Renave value
                // takes the used branch, recorded by placa with no chassi.
                if(buscaAprovacaoModel.Renave == "Z")
                {
                    var informacoesVeiculoZeroKmModulo = new RenaveZeroKmModulo();
                    var infoVeiculos = informacoesVeiculoZeroKmModulo.ObterInformacoesVeiculoParaSaida(buscaAprovacaoModel.Empresa, buscaAprovacaoModel.Revenda, null);

                    foreach (var veiculo in infoVeiculos)
                    {
                        // Each call runs its own duplicate check by IdRenave, so vehicles already
                        // recorded in this revenda are skipped on repeated runs instead of being
                        // inserted again.
                        GravaAtualizaProcessoAprovacao(new ProcessoAprovacao()
                        {
                            Empresa = buscaAprovacaoModel.Empresa,
                            Revenda = buscaAprovacaoModel.Revenda,
                            Chassi = veiculo.Chassi,
                            IdRenave = (int)veiculo.IdRenave,
                            NotaFiscal = veiculo.NumeroNotaFiscal,
                            Serie = veiculo.Serie,
                            CodVeiculo = veiculo.Veiculo,
                        });
                    }
                }
                else
                {
                    var informacoesVeiculoUsadoModulo = new RenaveUsadoModulo();
                    var infoVeiculos = informacoesVeiculoUsadoModulo.ObterInformacoesVeiculoParaSaida(buscaAprovacaoModel.Empresa, buscaAprovacaoModel.Revenda, null);

                    foreach (var veiculo in infoVeiculos)
                    {
                        GravaAtualizaProcessoAprovacao(new ProcessoAprovacao()
                        {
                            Empresa = buscaAprovacaoModel.Empresa,
                            Revenda = buscaAprovacaoModel.Revenda,
                            Placa = veiculo.Placa,
                            IdRenave = (int)veiculo.IdRenave,
                            NotaFiscal = veiculo.NumeroNotaFiscal,
                            Serie = veiculo.Serie,
                            CodVeiculo = veiculo.Veiculo,
                        });
                    }
                }
            }
            return "Estoque Atualizado!";
        }
        /// <summary>
        /// Inserts a pending row dated today; SITUACAO is fixed to 'P' in the SQL, not taken from
        /// the model.
        /// </summary>
        public void GravaAtualizaProcessoAprovacao(ProcessoAprovacao processoAprovacao)
        {            
            var sql = @"INSERT INTO VEI_RENAVE_APROVACAO
							    (ID,
                                 EMPRESA,
                                 REVENDA,
                                 PLACA,
                                 CHASSI,
                                 SITUACAO,
                                 DATA_SOLICITACAO,
                                 COD_VEICULO,
                                 ID_RENAVE,
                                 NOTA_FISCAL,
                                SERIE) 
						     VALUES 
							    (:IdAprovacao,
                                 :Empresa,
                                 :Revenda,
                                 :Placa,
                                 :Chassi,
							     'P', 
							     :DataSolicitacao,
                                 :CodVeiculo,
                                 :IdRenave,
                                 :NotaFiscal,
                                 :Serie)";


            // The ID and the date are written onto the caller's object before the duplicate check,
            // so they are filled in even when no row is inserted.
            processoAprovacao.IdAprovacao =
                                new FuncoesGerais().BuscaProximoNumero(1, 1, "VEI_RENAVE_APROVACAO", "RENAVEAPROVACAO", 1, "", 0);
            processoAprovacao.DataSolicitacao =  DateTime.Now.Date;

            // VerificarIdRenave returns the COD_VEICULO of a matching row, and the insert runs
            // only when that result is null or empty. Example: a second call for IdRenave 10 in
            // the same empresa and revenda finds the first row's code and inserts nothing.
            if (String.IsNullOrEmpty(VerificarIdRenave(processoAprovacao.Empresa, processoAprovacao.Revenda, processoAprovacao.IdRenave)))
            {
                DbContext.Execute(sql, processoAprovacao);
            }
        }

        /// <summary>
        /// Approval needs two checks in this order: SAIDA_RENAVE must not be 'S', and the stored
        /// NOTA_FISCAL must be above zero. Either failure throws with code 412 before anything is
        /// updated.
        /// </summary>
        public string AtualizaProcessoAprovar(int empresa, int revenda, string chassi, string placa, int usuario, int idRenave)
        {

            if(VerificarSituacaoSaida(empresa, revenda, chassi, placa))
            {
                throw new BeltaroException("Não é possível autorizar uma saída. Veículo não faturado!", null, 412);
            }

            if (!VerificarNotaSaida(empresa, revenda, chassi, placa))
            {
                throw new BeltaroException("Não é possível autorizar uma saída, sem NF. emitida.", null, 412);
            }

            // Sets 'A' with the approver and today's date on every row the vehicle filter below
            // matches.
            var sql = @"update VEI_RENAVE_APROVACAO 
			                set SITUACAO = 'A',
                                USUARIO_APROVADOR = :usuario,
                                DATA_APROVACAO =:dataAprovacao
			                WHERE EMPRESA = :empresa 
			                AND REVENDA = :revenda";

            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                dataAprovacao = DateTime.Now.Date,
                usuario = usuario,
                chassi = chassi,
                placa = placa
            });

            return "Processo Autorizado.";
        }

        /// <summary>
        /// Returns rows to pending and clears approver and date. It is refused once SAIDA_RENAVE is
        /// 'S', and unlike approval it does not check the invoice.
        /// </summary>
        public string CancelarAprovacao(int empresa, int revenda, string chassi, string placa)
        {

            if (VerificarSituacaoSaida(empresa, revenda, chassi, placa))
            {
                throw new BeltaroException("Não é possivel desautorizar um veiculo que ja foi finalizado, cancele saida do renave e tente novamente.", null, 412);
            }

            var sql = @"update VEI_RENAVE_APROVACAO 
			                set SITUACAO = 'P',
                                USUARIO_APROVADOR = NULL,
                                DATA_APROVACAO = NULL
			                WHERE EMPRESA = :empresa 
			                AND REVENDA = :revenda";

            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                chassi = chassi,
                placa = placa
            });

            return "Processo Desautorizado";
        }

        /// <summary>
        /// Both the revenda setting and the user's function permission 907 must hold; because of
        /// &amp;&amp;, the permission lookup runs only when the revenda uses the process.
        /// </summary>
        public bool MostraAbaAprovacao(int usuario, int empresa, int revenda, string renave)
        {
            if (gerRevendaModulo.VerificaSeUtilizaProcessoAprovacao(empresa, revenda, renave) && new FuncoesGerais().PermissaoFuncao(usuario, 907, null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Throws 412 while the matching row is pending. When the revenda does not use the approval
        /// process, the query is built but never run and the call just returns.
        /// </summary>
        public void VerificaProcessoAprovacao(int empresa, int revenda, string chassi, string placa, string renave, int idRenave)
        {
            var sql = @"SELECT 
                                SITUACAO 
                            FROM 
                                VEI_RENAVE_APROVACAO 
                            WHERE 
                                EMPRESA = :empresa 
                            AND 
                                REVENDA = :revenda
                            AND 
                                ID_RENAVE = :idRenave";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            if (gerRevendaModulo.VerificaSeUtilizaProcessoAprovacao(empresa, revenda, renave))
            {
                // No row reads as null, and GetValueOrDefault turns that into 'P', so a vehicle
                // never entered for approval counts as not approved. Only a SITUACAO other than
                // 'P', such as 'A', lets the call return.
                if (DbContext.ObterScalar<char?>(sql, new
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Chassi = chassi,
                    Placa = placa,
                    IdRenave = idRenave
                }).GetValueOrDefault('P') == 'P')
                {
                    throw new BeltaroException("Veiculo ainda não foi aprovado.", null, 412);
                }

            }
        }


        /// <summary>
        /// True only when SAIDA_RENAVE is 'S'; a null flag or no matching row gives false, which
        /// AtualizaProcessoAprovar and CancelarAprovacao treat as an exit not yet done.
        /// </summary>
        public bool VerificarSituacaoSaida(int empresa, int revenda, string chassi, string placa)
        {


            var sql = @"SELECT 
	                            SAIDA_RENAVE 
                            FROM 
	                            VEI_RENAVE_APROVACAO 
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }
            return DbContext.ObterScalar<char?>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa
            }) == 'S';
        }

        /// <summary>
        /// Looks the row up by IdRenave alone, without chassi or placa. No row, or a null SITUACAO,
        /// comes back as 'P'.
        /// </summary>
        public char VerificarSituacaoPeloIdRenave(int empresa, int revenda, int idRenave)
        {


            var sql = @"SELECT 
	                            SITUACAO
                            FROM 
	                            VEI_RENAVE_APROVACAO 
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda 
                            AND 
	                            ID_RENAVE = :idRenave";
            return DbContext.ObterScalar<char?>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                IdRenave = idRenave
            }).GetValueOrDefault('P');
            
        }

        /// <summary>
        /// True when the stored NOTA_FISCAL is positive; zero or a negative number gives false.
        /// </summary>
        public bool VerificarNotaSaida(int empresa, int revenda, string chassi, string placa)
        {
            var sql = @"SELECT 
	                            NOTA_FISCAL 
                            FROM 
	                            VEI_RENAVE_APROVACAO 
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            int nota = DbContext.ObterScalar<int>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa
            });

            return nota > 0 ? true : false;
        }

        /// <summary>
        /// Returns the COD_VEICULO of the row holding this IdRenave; GravaAtualizaProcessoAprovacao
        /// inserts only when this result is null or empty.
        /// </summary>
        public string VerificarIdRenave(int empresa, int revenda, int idRenave)
        {
            var sql = @"SELECT 
	                            COD_VEICULO
                            FROM 
	                            VEI_RENAVE_APROVACAO 
                            WHERE 
	                            EMPRESA = :empresa 
                            AND 
	                            REVENDA = :revenda 
                            AND 
	                            ID_RENAVE = :idRenave";
            return DbContext.ObterScalar<string>(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                IdRenave = idRenave
            });
        }

        /// <summary>
        /// Writes the flag that VerificarSituacaoSaida reads; once it is 'S',
        /// AtualizaProcessoAprovar and CancelarAprovacao both throw for that vehicle.
        /// </summary>
        public void AtualizaSaidaRenave(int empresa, int revenda, string chassi, string placa, char saidaRenave)
        {
            var sql = @"update VEI_RENAVE_APROVACAO 
				            set SAIDA_RENAVE = :saidaRenave
				            WHERE EMPRESA = :empresa 
				            AND REVENDA = :revenda";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa,
                SaidaRenave = saidaRenave
            });
        }

        /// <summary>
        /// Removes the vehicle's rows whatever their situation; when chassi and placa are both
        /// empty it removes every row of the revenda.
        /// </summary>
        public void DeletarAprovacao(int empresa, int revenda, string chassi, string placa = null)
        {
            var sql = @"DELETE FROM 
                                VEI_RENAVE_APROVACAO 
                            WHERE EMPRESA = :empresa 
							AND REVENDA = :revenda";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa,
            });
        }
        /// <summary>
        /// Removes pending rows for the same vehicle at the empresa's other revendas and keeps
        /// approved ones and the given revenda. When chassi and placa are both empty, every pending
        /// row of the other revendas goes.
        /// </summary>
        public void DeletarPendenteEmOutraRevendas(int empresa, int revenda, string chassi, string placa)
        {
            var sql = @"DELETE FROM 
                                VEI_RENAVE_APROVACAO 
                            WHERE EMPRESA = :empresa 
							AND REVENDA != :revenda
                            AND SITUACAO = 'P'";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa,
            });
        }

        /// <summary>
        /// Replaces ID_RENAVE on the matched rows, so later lookups by IdRenave, such as
        /// VerificaProcessoAprovacao and VerificarSituacaoPeloIdRenave, must use the new value.
        /// </summary>
        public void AtualizaIDRenave(int empresa, int revenda, int idRenave, string chassi, string placa = null)
        {
            var sql = @"update VEI_RENAVE_APROVACAO 
							set ID_RENAVE = :idRenave 
                            WHERE EMPRESA = :empresa 
							AND REVENDA = :revenda";
            if (!string.IsNullOrEmpty(chassi))
            {
                sql += " and CHASSI = :chassi";
            }
            else if (!string.IsNullOrEmpty(placa))
            {
                sql += " and PLACA = :placa";
            }

            DbContext.Execute(sql, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Chassi = chassi,
                Placa = placa,
                IdRenave = idRenave
            });
        }
    }
}
