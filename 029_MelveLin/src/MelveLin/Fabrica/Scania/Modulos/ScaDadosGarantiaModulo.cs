/*
 * Reads, creates, updates and deletes warranty records in SCA_DADOS_GARANTIA through the shared
 * DbContext, using SQL with named :parameters bound from model objects or anonymous objects. The
 * read queries join each warranty row to its maintenance, warranty type, resale, service order,
 * customer, vehicle and latest situation data. The write path first turns maintenance and
 * warranty-type codes into ids through AtualizaId and then runs the statement. A successful insert
 * also creates a first update row through the update module, inside the same transaction. Most
 * methods pass their optional transaction on to DbContext, so a caller can group several of these
 * operations.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra;
using MelveLin.DTO.Enums.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.DTO.Interfaces;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using System.Data;
using System.Data.Common;

namespace MelveLin.Fabrica.Scania.Modulos
{
    /// <summary>
    /// Warranty data module built on BaseModulo. It owns three helper modules and reaches the
    /// database only through the inherited DbContext property.
    /// </summary>
    public class ScaDadosGarantiaModulo : BaseModulo,  IScaDadosGarantiaModulo
    {
        /// <summary>
        /// General helpers used here for shallow model copies and for drawing the next key value of
        /// a table.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Resolves a maintenance code (COD_MANUTENCAO) into the ID_MANUTENCAO stored on the
        /// warranty row.
        /// </summary>
        private readonly ScaCadManutencaoFlexibleModulo moduloCadManutencao;
        /// <summary>
        /// Resolves a warranty type code into the ID_TIPO_GARANTIA stored on the warranty row.
        /// </summary>
        private readonly ScaCadTipoGarantiaModulo moduloCadTipoGarantia;
        /// <summary>
        /// Writes rows to SCA_DADOS_GARANTIA_ATUALIZACAO. Creating a warranty calls it to add the
        /// initial situation record.
        /// </summary>
        private readonly ScaDadosGarantiaAtualizacaoModulo moduloDadosGarantiaAtualizacao;
        /// <summary>
        /// Passes null to the constructor below. The helper modules are then built from whatever
        /// DbContext the base constructor makes available.
        /// </summary>
        public ScaDadosGarantiaModulo() : this(null) { }

        public ScaDadosGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais();
            // The inherited DbContext property is used here, not the constructor argument. All
            // three helper modules therefore share the context the base class holds.
            moduloCadManutencao =  new ScaCadManutencaoFlexibleModulo(DbContext);
            moduloCadTipoGarantia = new ScaCadTipoGarantiaModulo(DbContext);
            moduloDadosGarantiaAtualizacao = new ScaDadosGarantiaAtualizacaoModulo(DbContext);
        }

        /// <summary>
        /// Returns every warranty row with no filter, so an empty object is passed as parameters.
        /// The LEFT JOINs keep warranties that have no matching maintenance, type or resale; those
        /// columns simply come back null. The column aliases must match the property names of
        /// ScaDadosGarantiaMarcaModel for the mapping to fill them.
        /// </summary>
        public List<ScaDadosGarantiaMarcaModel> ObterListaScaDadosGarantia(IDbTransaction transaction = null)
        {
            string sql = $@"SELECT 
						sdg.ID_GARANTIA IdGarantia,
						sdg.EMPRESA Empresa,
						sdg.REVENDA Revenda,
						sdg.NRO_OS NroOs,
						sdg.NRO_RR NroRr,
						sdg.NRO_RR_ORIGEM NroRrOrigem,
						sdg.NRO_GARANTIA NroGarantia,
						sdg.DESMEMBRAMENTO Desmembramento,
						sdg.RECONSIDERACAO Reconsideracao,
						sctg.COD_TIPO_GARANTIA  CodTipoGarantia,
						sctg.ID_TIPO_GARANTIA  IdTipoGarantia,
						scmf.COD_MANUTENCAO  CodManutencao,
						sdg.DTA_OCORRENCIA DtaOcorrencia,
						sdg.TELEFONE_CLIENTE TelefoneCliente,
						sdg.ENVIO_GARANTIA_FABRICA EnvioGarantiaFabrica,
						gr.MARCA Marca
					FROM SCA_DADOS_GARANTIA sdg
						LEFT JOIN SCA_CAD_MANUTENCAO_FLEXIBLE scmf ON
							scmf.ID_MANUTENCAO = sdg.ID_MANUTENCAO 
						LEFT JOIN SCA_CAD_TIPO_GARANTIA sctg ON
							sctg.ID_TIPO_GARANTIA = sdg.ID_TIPO_GARANTIA
						LEFT JOIN GER_REVENDA gr ON
							sdg.EMPRESA = gr.EMPRESA AND sdg.REVENDA = gr.REVENDA";

            return DbContext.ObterLista<ScaDadosGarantiaMarcaModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Loads one warranty by :IdGarantia, taken from the IdGarantia of identificadorRegistro.
        /// The INNER JOINs to service order, contact, attendance, customer, vehicle sheet and model
        /// mean that a warranty missing any link in that chain returns no row at all. The situation
        /// columns come from the update row with the highest SEQUENCIA for the warranty. For
        /// example, with sequences 0, 1 and 2, the situation of row 2 is shown. Reconsideracao 'S'
        /// becomes 'Sim'; any other value, null included, becomes 'Não'.
        /// </summary>
        public ScaDadosGarantiaResult ObterRegistroScaDadosGarantia(ScaDadosGarantiaBaseModel identificadorRegistro,  IDbTransaction transaction = null)
        {
            string sql = $@"SELECT sdg.ID_GARANTIA IdGarantia,
                               sdg.EMPRESA Empresa,
                               sdg.REVENDA Revenda,
                               sdg.NRO_OS NroOs,
                               sdg.NRO_RR NroRr,
                               sdg.NRO_RR_ORIGEM NroRrOrigem,
                               sdg.NRO_GARANTIA NroGarantia,
                               sdg.DESMEMBRAMENTO Desmembramento,
                               sctg.COD_TIPO_GARANTIA CodTipoGarantia,
                               sctg.ID_TIPO_GARANTIA IdTipoGarantia,
                               scmf.COD_MANUTENCAO CodManutencao,
                               scmf.DESCRICAO DesManutencao,
                               sdg.DTA_OCORRENCIA DtaOcorrencia,
                               sdg.TELEFONE_CLIENTE TelefoneCliente,
                               sdg.ENVIO_GARANTIA_FABRICA EnvioGarantiaFabrica,
                               case sdg.RECONSIDERACAO
                                 when 'S' then 'Sim'
                                 else 'Não'
                               end Reconsideracao,
                               case fc.FISJUR 
                                 when 'J' then pj.CGC
                                 else cast(pf.CPF as varchar(11))
                               end CgcCpf, 
                               fc.NOME NomeCliente,
                               oos.KILOMETRAGEM KM,
                               gr.MARCA Marca,
                               ofs.MODELO CodigoModelo, 
                               vm.DES_MODELO DescricaoModelo,
                               ofs.CHASSI Chassi, 
                               ofs.PLACA Placa,
                               srr.COD_SITUACAO_RR CodSituacaoRr,
                               srr.DESC_SITUACAO_RR DesSituacaoRr,
                               osd.SCANIA_ASSISTANCE ScaniaAssistance,
                               oos.KILOMETRAGEM Kilometragem,
                               sdg.ORIGEM_CRIACAO OrigemCriacao,
                               sdg.NRO_SOLICITACAO NroSolicitacao,
                               os.DES_SOLICITACAO DesSolicitacao
                          FROM SCA_DADOS_GARANTIA sdg
                          LEFT JOIN SCA_CAD_MANUTENCAO_FLEXIBLE scmf ON (scmf.ID_MANUTENCAO = sdg.ID_MANUTENCAO)
                          LEFT JOIN SCA_CAD_TIPO_GARANTIA sctg ON (sctg.ID_TIPO_GARANTIA = sdg.ID_TIPO_GARANTIA)
                          LEFT JOIN GER_REVENDA gr ON (sdg.EMPRESA = gr.EMPRESA
                                                   AND sdg.REVENDA = gr.REVENDA)
                         INNER JOIN OFI_ORDEM_SERVICO oos ON (oos.EMPRESA = sdg.EMPRESA 
                                                          and oos.REVENDA = sdg.REVENDA 
                                                          and oos.NRO_OS  = sdg.NRO_OS)
                         INNER JOIN CAC_CONTATO cc on (cc.EMPRESA = oos.EMPRESA 
                                                   and cc.REVENDA = oos.REVENDA 
                                                   and cc.CONTATO = oos.CONTATO)
                         inner join OFI_ATENDIMENTO OA on (OOS.EMPRESA = OA.EMPRESA
                                                       and OOS.REVENDA = OA.REVENDA
                                                       and OOS.CONTATO = OA.CONTATO)
                         INNER JOIN FAT_CLIENTE fc on (fc.CLIENTE = cc.CLIENTE)
                          LEFT JOIN FAT_PESSOA_JURIDICA pj on (pj.CLIENTE = fc.CLIENTE)								
                          LEFT JOIN FAT_PESSOA_FISICA pf on (pf.CLIENTE = fc.CLIENTE)
                         INNER JOIN OFI_FICHA_SEGUIMENTO ofs on (ofs.EMPRESA = oos.EMPRESA 
                                                             and ofs.REVENDA = oos.REVENDA 
                                                             and ofs.CHASSI  = OA.CHASSI)
                         INNER JOIN VEI_MODELO vm on (vm.EMPRESA = ofs.EMPRESA 
                                                  and vm.MODELO = ofs.MODELO)    	      
                          LEFT JOIN SCA_DADOS_GARANTIA_ATUALIZACAO ga on (ga.ID_GARANTIA = sdg.ID_GARANTIA 
                                                                      and ga.SEQUENCIA = (select max(ga2.SEQUENCIA)
                                                                                            from SCA_DADOS_GARANTIA_ATUALIZACAO ga2 
                                                                                           where ga2.ID_GARANTIA = sdg.ID_GARANTIA))	 
                          LEFT JOIN SCA_CAD_SITUACAO_RR srr on (srr.ID_SITUACAO_RR = ga.ID_SITUACAO_RR)
                          LEFT JOIN SCA_ORDEM_SERVICO_DETALHE osd on (osd.EMPRESA = oos.EMPRESA
                                                                  and osd.REVENDA = oos.REVENDA
                                                                  and osd.CONTATO = oos.CONTATO
                                                                  and osd.NRO_OS = oos.NRO_OS)
                          LEFT JOIN OFI_SOLICITACAO os on (os.EMPRESA = oos.EMPRESA
                                                       and os.REVENDA = oos.REVENDA
                                                       and os.CONTATO = oos.CONTATO
                                                       and os.NRO_SOLICITACAO = sdg.NRO_SOLICITACAO)
                         WHERE sdg.ID_GARANTIA = :IdGarantia";

            // identificadorRegistro is passed as the parameter object, so it must expose an
            // IdGarantia property for :IdGarantia to bind.
            return DbContext.Obter<ScaDadosGarantiaResult>(sql, identificadorRegistro, transaction);

        }

        /// <summary>
        /// Loads customer, vehicle and situation data for a service order given by :Empresa,
        /// :Revenda and :NroOs. The query starts from OFI_ORDEM_SERVICO, so it returns the order
        /// even when no warranty exists yet. In that case SDG, GA and SRR are null and
        /// CodSituacaoRr comes back empty. Unlike ObterRegistroScaDadosGarantia, Marca comes from
        /// the vehicle family in VEI_FAMILIA rather than from GER_REVENDA. CgcCpf uses CGC when
        /// FISJUR is 'J' and otherwise the CPF cast to varchar(11).
        /// </summary>
        public ScaDadosGarantiaResult ObterRegistroOrdemServico(ScaDadosGarantiaFiltroOs identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = $@"select OOS.EMPRESA Empresa,
                               OOS.REVENDA Revenda,
                               OOS.NRO_OS NroOs,
                               FC.NOME NomeCliente,	
                               case
							     FC.FISJUR when 'J' then PJ.CGC
                               else cast(PF.CPF as VARCHAR(11))
                               end CgcCpf,
                               VF.MARCA Marca,
                               OFS.MODELO CodigoModelo, 
                               VM.DES_MODELO DescricaoModelo,	
                               OFS.CHASSI Chassi,
                               OFS.PLACA Placa,
                               OOS.KILOMETRAGEM Kilometragem,
                               OSD.SCANIA_ASSISTANCE ScaniaAssistance,
                               SRR.COD_SITUACAO_RR CodSituacaoRr,
                               SRR.DESC_SITUACAO_RR DesSituacaoRr	
                          from OFI_ORDEM_SERVICO OOS
                         inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                   and CC.REVENDA = OOS.REVENDA
                                                   and CC.CONTATO = OOS.CONTATO)
                         inner join OFI_ATENDIMENTO OA on (OOS.EMPRESA = OA.EMPRESA
                                                       and OOS.REVENDA = OA.REVENDA
                                                       and OOS.CONTATO = OA.CONTATO)
                         inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                          left join FAT_PESSOA_JURIDICA PJ on (PJ.CLIENTE = FC.CLIENTE)
                          left join FAT_PESSOA_FISICA PF on (PF.CLIENTE = FC.CLIENTE)
                         inner join OFI_FICHA_SEGUIMENTO OFS on (OFS.CHASSI = OA.CHASSI)
                         inner join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA
                                                  and VM.MODELO = OFS.MODELO)
                         inner join VEI_FAMILIA VF on (VF.EMPRESA = VM.EMPRESA
                                                   and VF.FAMILIA = VM.FAMILIA)
                          left join SCA_ORDEM_SERVICO_DETALHE OSD on (OSD.EMPRESA = OOS.EMPRESA
                                                                  and OSD.REVENDA = OOS.REVENDA
                                                                  and OSD.CONTATO = OOS.CONTATO
                                                                  and OSD.NRO_OS = OOS.NRO_OS)
                          left join SCA_DADOS_GARANTIA SDG on (SDG.EMPRESA = OOS.EMPRESA
                                                           and SDG.REVENDA = OOS.REVENDA
                                                           and SDG.NRO_OS = OOS.NRO_OS)
                          left join SCA_DADOS_GARANTIA_ATUALIZACAO GA on (GA.ID_GARANTIA = SDG.ID_GARANTIA
                                                                      and GA.SEQUENCIA = (select MAX(GA2.SEQUENCIA)
                                                                                            from SCA_DADOS_GARANTIA_ATUALIZACAO GA2
                                                                                           where GA2.ID_GARANTIA = SDG.ID_GARANTIA))
                          left join SCA_CAD_SITUACAO_RR SRR on (SRR.ID_SITUACAO_RR = GA.ID_SITUACAO_RR)
                         where OOS.EMPRESA = :Empresa
                           and OOS.REVENDA = :Revenda
                           and OOS.NRO_OS = :NroOs";
            // The filter object supplies Empresa, Revenda and NroOs by property name to the three
            // named parameters.
            return DbContext.Obter<ScaDadosGarantiaResult>(sql, identificadorRegistro, transaction);

        }

        /// <summary>
        /// Looks up the warranty id for a warranty number. The anonymous object's property name
        /// NroGarantia is what binds :NroGarantia, so renaming the method parameter changes the
        /// binding.
        /// </summary>
        public long ObterIdGarantia(string NroGarantia, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT ID_GARANTIA IdGarantia
					FROM SCA_DADOS_GARANTIA
					WHERE NRO_GARANTIA = :NroGarantia";

            var registro = DbContext.ExecuteScalar<long>(sql, new { NroGarantia }, transaction);

            return registro;
        }

        /// <summary>
        /// Finds the warranty id for a service order and request number. MAX always yields one row.
        /// When several warranties match, the highest id wins: ids 7 and 12 give 12.
        /// </summary>
        public long ObterIdGarantiaPorOs(int empresa, int revenda, int nroOs, int nroSolicitacao, IDbTransaction transaction = null)
        {
            string sql = $@"SELECT max(SDG.ID_GARANTIA) IdGarantia
					      FROM SCA_DADOS_GARANTIA SDG
					     WHERE SDG.EMPRESA = :empresa
                           AND SDG.REVENDA = :revenda
                           AND SDG.NRO_OS = :nroOs
                           and SDG.NRO_SOLICITACAO = :nroSolicitacao";

            // The result is read as long? because MAX over no matching rows returns NULL rather
            // than no row.
            var idGarantia = DbContext.ExecuteScalar<long?>(sql, new {empresa, revenda, nroOs, nroSolicitacao}, transaction);

            // A NULL result, meaning no warranty for that order and request, becomes 0. Callers
            // can therefore test for 0 instead of null.
            return idGarantia.GetValueOrDefault();
        }

        /// <summary>
        /// Turns a code-based model into the id-based model that the insert and update statements
        /// bind. Codes that are null or empty are not looked up, so the matching id keeps whatever
        /// the shallow copy gave it.
        /// </summary>
        private ScaDadosGarantiaIdModel AtualizaId(ScaDadosGarantiaCodModel registro, IDbTransaction transaction = null)
        {
            // The shallow copy carries over the fields the two models share. Only the two id
            // fields are resolved afterwards.
            var retorno = funcoesGerais.CopiaSuperficial<ScaDadosGarantiaIdModel>(registro);

            if (!string.IsNullOrEmpty(registro.CodManutencao))
            {
                retorno.IdManutencao = moduloCadManutencao.ObterIdManutencao(registro.CodManutencao, transaction);
            }

            if (!string.IsNullOrEmpty(registro.CodTipoGarantia))
            {
                retorno.IdTipoGarantia = moduloCadTipoGarantia.ObterIdTipoGarantia(registro.CodTipoGarantia, transaction);
            }

            return retorno;
        }

        /// <summary>
        /// Inserts a new warranty and, when the insert affects a row, adds its first situation
        /// record. The result carries the new id, the RR number and a message. On failure the id is
        /// 0 and the RR number is empty.
        /// </summary>
        public ScaDadosConfimacaoInclusaoGarantiaResult CriaRegistroScaDadosGarantia(ScaDadosGarantiaCodModel registro, string nroRr, IDbTransaction transaction = null)
        {
            string mensagemConfirmacao;
            // Codes are resolved before the insert so that ID_TIPO_GARANTIA and ID_MANUTENCAO
            // receive ids rather than codes.
            var registroId = AtualizaId(registro, transaction);

            var strInsert = $@"INSERT INTO SCA_DADOS_GARANTIA (
							ID_GARANTIA,
							EMPRESA,
							REVENDA,
							NRO_OS,
							NRO_RR,
							NRO_RR_ORIGEM,
							NRO_GARANTIA,
							DESMEMBRAMENTO,
							RECONSIDERACAO,
							ID_TIPO_GARANTIA,
							ID_MANUTENCAO,
							DTA_OCORRENCIA,
							TELEFONE_CLIENTE,
							ENVIO_GARANTIA_FABRICA,
							ORIGEM_CRIACAO,
							NRO_SOLICITACAO							
						) VALUES (
							:IdGarantia,
							:Empresa,
							:Revenda,
							:NroOs,
							:NroRr,
							:NroRrOrigem,
							:NroGarantia,
							:Desmembramento,
							:Reconsideracao,
							:IdTipoGarantia,
							:IdManutencao,
							:DtaOcorrencia,
							:TelefoneCliente,
							:EnvioGarantiaFabrica,
							:OrigemCriacao,
							:NroSolicitacao
							)";

            // The key is drawn after AtualizaId, so any IdGarantia copied from registro is
            // overwritten. The nroRr argument likewise replaces the RR number in registro.
            registroId.IdGarantia = funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA", "ID_GARANTIA", 1, "", 0);
            registroId.NroRr = nroRr;
            // Execute returns the number of affected rows, and the branch below uses that count to
            // decide whether the insert happened.
            var ret = DbContext.Execute(strInsert, registroId, transaction);

            if (ret > 0)
            {
                mensagemConfirmacao = "Registro gravado com sucesso!";

                // The initial situation row uses sequence 0 and situation code "A". Later update
                // rows with higher sequences become the "latest" situation that the read queries
                // pick by MAX(SEQUENCIA). The user id is the context user converted to int.
                var registroCad = new ScaDadosGarantiaAtualizacaoCodModel()
                {
                    IdGarantiaAtualiza = funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_ATUALIZACAO", "ID_GARANTIA_ATUALIZA", 1, "", 0),
                    IdGarantia = registroId.IdGarantia,
                    Sequencia = 0,
                    CodSituacaoRr = "A",
                    DtaCadastro = DateTime.Now,
                    UsuarioCadastro = Convert.ToInt32(ContextRequest.ContextUser())
                };
                moduloDadosGarantiaAtualizacao.CriaRegistroScaDadosGarantiaAtualizacao(registroCad, transaction); //   chama modulo de criaçao de registro sca dados garantia atualizacao
            }
            else
            {
                // The ids drawn above are discarded, so the caller never sees an id for a row that
                // was not written.
                registroId.IdGarantia = 0;
                registroId.NroRr = "";
                mensagemConfirmacao = "Nenhum registro foi gravado.";
            }

            return new ScaDadosConfimacaoInclusaoGarantiaResult
            {
                IdGarantia = registroId.IdGarantia,
                NroRr = registroId.NroRr,
                MensagemConfirmacao = mensagemConfirmacao
            };
        }

        /// <summary>
        /// Updates a warranty and returns a status message. The SET list includes ID_GARANTIA
        /// itself, so the key can change. The WHERE clause matches :OriginalIdGarantia, built
        /// together with the new values from identificadorRegistro and the resolved registro.
        /// </summary>
        public string AlteraRegistroScaDadosGarantia(ScaDadosGarantiaCodModel registro, ScaDadosGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var registroId = AtualizaId(registro, transaction);
            var strUpdate = $@"UPDATE SCA_DADOS_GARANTIA SET 
							ID_GARANTIA = :IdGarantia,
							EMPRESA = :Empresa,
							REVENDA = :Revenda,
							NRO_OS = :NroOs,
							NRO_RR = :NroRr,
							NRO_RR_ORIGEM = :NroRrOrigem,
							NRO_GARANTIA = :NroGarantia,
							DESMEMBRAMENTO = :Desmembramento,
							RECONSIDERACAO = :Reconsideracao,
							ID_TIPO_GARANTIA = :IdTipoGarantia,
							ID_MANUTENCAO = :IdManutencao,
							DTA_OCORRENCIA = :DtaOcorrencia,
							TELEFONE_CLIENTE = :TelefoneCliente,
							ENVIO_GARANTIA_FABRICA = :EnvioGarantiaFabrica,
							ORIGEM_CRIACAO = :OrigemCriacao";

            // NRO_SOLICITACAO is only written when the new value is positive. With 0 or a negative
            // value the stored request number stays as it is.
            if (registro.NroSolicitacao > 0)
            {
                strUpdate = strUpdate + $@", NRO_SOLICITACAO = :NroSolicitacao ";
            }
            // The WHERE clause is appended last so it follows the optional NRO_SOLICITACAO
            // assignment.
            strUpdate = strUpdate + $@" WHERE
                        ID_GARANTIA = :OriginalIdGarantia";
            try
            {
                var ret = DbContext.Execute(strUpdate, new ScaDadosGarantiaUpdateModel(registroId, identificadorRegistro), transaction);
                // Zero affected rows, for example when no row has the original id, is reported as
                // a message rather than an exception.
                return ret > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                // Any database error is rethrown as a BeltaroException with status 412. The
                // message mentions a table in use or a linked foreign key, followed by the full
                // text of the original exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_DADOS_GARANTIA'. " +
                                                $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// Deletes a warranty by id and reports how many rows were removed. Rows in
        /// SCA_DADOS_GARANTIA_ATUALIZACAO are not touched here.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantia(long IdGarantia, IDbTransaction transaction = null)
        {
            string strDelete = $@"DELETE FROM SCA_DADOS_GARANTIA WHERE ID_GARANTIA = :IdGarantia";
            try
            {
                // A ScaDadosGarantiaModel carries the id so that its IdGarantia property binds
                // :IdGarantia.
                var ret = DbContext.Execute(strDelete, new ScaDadosGarantiaModel() { IdGarantia = IdGarantia }, transaction);
                return ret > 0 ? ret.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // As in the update, any failure is rethrown with status 412 and the original
                // exception text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_DADOS_GARANTIA'." + e.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Reports whether any warranty row exists for the service order, regardless of request
        /// number. For example, one RR for the order gives a count of 1 and returns true.
        /// </summary>
        public bool PossuiRR(int empresa , int revenda, int nroOs, DbTransaction transaction = null)
        {
            string sql = $@"select count(1) qtd_rr
                          from SCA_DADOS_GARANTIA SDG
                         where SDG.EMPRESA = :empresa
                           and SDG.REVENDA = :revenda
                           and SDG.NRO_OS  = :nroOs";

            // The query is given null as its transaction, so it does not join the transaction the
            // caller passed in.
            var ret =  DbContext.ObterScalar<int>(sql, new{ empresa, revenda, nroOs }, null);

            return ret > 0;
        }
    }
}
