/*
 * Reads and updates vehicle tracking records in OFI_FICHA_SEGUIMENTO, found by chassis or plate,
 * through the DbContext inherited from BaseModulo. Each method builds one SQL statement, binds
 * named parameters and runs it through DbContext, and no state is shared between calls. The three
 * MontaSqlPlacaChassi variants return the same vehicle-and-colour projection but differ in the
 * owner table they join and in the brand-specific model lookup. Some methods branch on
 * DbContext.IsOracle() to produce Oracle or SQL Server syntax, and ValidaRenaultChassiChange
 * reports its finding by throwing a BeltaroException rather than returning a value.
 */
using MelveLin.Infra.Enum;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Utils.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiFichaSeguimentoModulo : BaseModulo, IOfiFichaSeguimentoModulo
    {
        /// <summary>
        /// Returns one test-drive chassis for a company and dealer whose model description contains
        /// the given text, or string.Empty if the query throws.
        /// </summary>
        public string ObterChassiVeiculoTestDrive(int empresa, int revenda, string modelo)
        {
            try
            {
                // The LIKE on VM.des_MODELO drops rows with no matching VEI_MODELO, so the left
                // join behaves as an inner one. Grouping by chassis collapses repeated records,
                // and ordering by MAX(ANO_MODELO) DESC puts first the chassis whose newest record
                // has the highest model year.
                string sql = @"SELECT OFS.CHASSI 
                        FROM OFI_FICHA_SEGUIMENTO OFS
                        LEFT JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA AND VM.MODELO = OFS.MODELO)
                        WHERE OFS.EMPRESA = :empresa
	                        AND ofs.REVENDA = :revenda
	                        AND ofs.VEICULO_TEST_DRIVE = 'S'
	                        AND upper (VM.des_MODELO) LIKE :modelo
                        GROUP BY OFS.CHASSI
                        ORDER BY MAX(OFS.ANO_MODELO) DESC";
                // Only the column is upper-cased; modelo is wrapped in wildcards as given, so
                // "ABC" is sent as "%ABC%" and matches any description containing it.
                return DbContext.QueryFirst<string>(sql, new { empresa, revenda, modelo = "%" + modelo + "%" });
            }
            catch (Exception)
            {
                // Every exception, whatever its cause, is swallowed here and reported as an empty
                // string.
                return string.Empty;
            }
        }

        public string ObterChassiPelaPlaca(string pPlaca, IDbTransaction transaction = null)
        {
            var sql = "Select CHASSI From OFI_FICHA_SEGUIMENTO Where PLACA = :Placa";

            // The plate is trimmed and stripped of hyphens before matching, so " AB-12 " is looked
            // up as "AB12"; a null plate stays null and is bound as null.
            return DbContext.ObterScalar<string>(sql, new { Placa = pPlaca?.Trim().Replace("-", "") }, transaction: transaction);
        }

        public bool PossuiContratoManutencao(string chassi)
        {
            string sql = @"SELECT 1
                            FROM OFI_CONTRATO_CHASSI OCC,
                                 OFI_CONTRATO_MANUTENCAO OCM
                           WHERE OCC.EMPRESA  = OCM.EMPRESA
                             AND OCC.REVENDA  = OCM.REVENDA
                             AND OCC.CONTRATO = OCM.CONTRATO
                             AND OCC.CHASSI   = :chassi
                             AND OCM.DTA_INICIAL <= :dataProcessamento
                             AND (OCM.DTA_FINAL IS NULL OR OCM.DTA_FINAL >= :dataProcessamento)";

            // The query selects the constant 1 only when a contract linked to the chassis is in
            // force today: it has started on or before today and has no end date or ends today or
            // later. No row gives null, which is not equal to 1, so the result is false.
            return DbContext.ObterScalar<int?>(sql, new
            {
                chassi,
                dataProcessamento = DateTime.Today
            }) == 1;
        }

        /// <summary>
        /// Builds the vehicle query by plate or chassis, optionally restricted to the current
        /// owner's client, and maps the row to ObterVeiculoChassiResult.
        /// </summary>
        public ObterVeiculoChassiResult MontaSqlPlacaChassiChangeUm(int empresa, int? cliente, string placa, string chassi, string marca, bool ehChassi = false)
        {
            string sql = "";

            // For this brand the model column comes from the VM3 subquery, so a model without a
            // matching MODELO_SELROZO row yields a null model.
            if (CNPMarcas.VerificaMarca(marca, "TOYO"))
            {
                // VM3 is VEI_MODELO for the given company, self-joined on MODELO and
                // MODELO_SELROZO, and its MODELO is returned as the model instead of FS.MODELO.
                sql = @"Select FS.CHASSI Chassi,
                                   FS.PLACA Placa, 
                                   VM3.MODELO Modelo,
                                   FS.ANO_FABRICACAO AnoFabricacao,
                                   FS.ANO_MODELO AnoModelo, 
                                   FS.CATEGORIA Categoria, 
                                   FS.KM_MEDIA KMMedia, 
                                   FS.KM_ATUAL KMAtual,
                                   FS.TIPO_VEICULO TipoVeiculo, 
                                   FS.COMBUSTIVEL Combustivel, 
                                   COR.DES_COR DesCor, 
                                   COR.COR Cor, 
                                   FS.GRUPO_MANUTENCAO GrupoManutencao
                              from OFI_FICHA_SEGUIMENTO FS 
                              left outer join VEI_MODELO VM on (VM.EMPRESA = FS.EMPRESA  
                                                           and VM.MODELO = FS.MODELO) 
                              left outer join (select VM2.EMPRESA, VM2.MODELO, VM2.MODELO_SELROZO 
                                                 from VEI_MODELO VM2 
                                                where VM2.EMPRESA = :empresa) 
                                               VM3 on (VM3.EMPRESA = :empresa 
                                                  and VM3.MODELO = VM.MODELO    
                                                  and VM3.MODELO_SELROZO = VM.MODELO_SELROZO) ";
            }
            else
            {
                // Without the brand, the model comes straight from FS.MODELO and no model tables
                // are joined.
                sql = @"Select FS.CHASSI Chassi, 
                                   FS.PLACA Placa, 
                                   FS.MODELO Modelo, 
                                   FS.ANO_FABRICACAO AnoFabricacao,
                                   FS.ANO_MODELO AnoModelo, FS.CATEGORIA, 
                                   FS.KM_MEDIA KMMedia,
                                   FS.KM_ATUAL KMAtual, 
                                   FS.TIPO_VEICULO TipoVeiculo, 
                                   FS.COMBUSTIVEL Combustivel, 
                                   COR.DES_COR DesCor, 
                                   COR.COR Cor, 
                                   FS.GRUPO_MANUTENCAO GrupoManutencao
                              from OFI_FICHA_SEGUIMENTO FS";
            }


            // A null or zero client skips the owner join, so the vehicle is returned regardless of
            // who owns it; a positive client requires that client to be the current owner.
            if (cliente.GetValueOrDefault(0) > 0)
            {
                sql += @" inner join OFI_FICHA_PROPRIETARIO OFP
                                on OFP.CHASSI = FS.CHASSI
                            and OFP.PROPRIETARIO_ATUAL = 'S'
                            and OFP.CLIENTE = :cliente ";
            }

            // VEI_COR is added with a comma after every explicit join, so the ON clauses above
            // keep referring to FS. Its link to FS is made in the WHERE text below, so a record
            // whose colour has no VEI_COR row for its company is not returned.
            sql += " , VEI_COR COR ";

            // ehChassi picks the filter column; only one of placa and chassi is used in the SQL.
            if (ehChassi)
            {
                sql += @" where FS.CHASSI    = :chassi
                             and COR.EMPRESA = FS.EMPRESA
                             and COR.COR = FS.COR ";
            }
            else
            {
                sql += @" where FS.PLACA    = :placa
                            and COR.EMPRESA = FS.EMPRESA
                            and COR.COR = FS.COR";
            }

            // Both placa and chassi are always bound, along with the client defaulted to 0,
            // whichever filter the text uses.
            return DbContext.Obter<ObterVeiculoChassiResult>(sql, new { empresa, cliente = cliente.GetValueOrDefault(0), placa, chassi });
        }

        /// <summary>
        /// Like MontaSqlPlacaChassiChangeUm, but the vehicle must always be linked to the client
        /// through OFI_FICHA_PROPRIETARIO_USUARIO, so a null client is bound as 0.
        /// </summary>
        public ObterVeiculoChassiResult MontaSqlPlacaChassiChangeDois(int empresa, int? cliente, string placa, string chassi, string marca, bool ehChassi = false)
        {
            string sql = "";

            // The brand is compared with == here, an exact and case-sensitive match, unlike the
            // CNPMarcas.VerificaMarca check in MontaSqlPlacaChassiChangeUm.
            if (marca == "TOYO")
            {
                // This branch joins the VM and VM3 model tables but still returns FS.MODELO as the
                // model. VEI_COR is left-joined on colour only; the company match added in the
                // WHERE text below still discards rows without a colour in the same company.
                sql = @"Select FS.CHASSI Chassi, 
                                       FS.PLACA Placa, 
                                       FS.MODELO Modelo, 
                                       FS.ANO_FABRICACAO AnoFabricacao,
                                       FS.ANO_MODELO AnoModelo, 
                                       FS.CATEGORIA Categoria, 
                                       FS.KM_MEDIA KMMedia,
                                       FS.KM_ATUAL KMAtual, 
                                       FS.TIPO_VEICULO TipoVeiculo, 
                                       FS.COMBUSTIVEL Combustivel, 
                                       COR.DES_COR DesCor, 
                                       COR.COR Cor, 
                                       FS.GRUPO_MANUTENCAO GrupoManutencao
                                  from OFI_FICHA_SEGUIMENTO FS 
                                  left outer join VEI_COR COR on COR.COR = FS.COR 
                                 inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU on (FPU.CHASSI  = FS.CHASSI 
                                                                              and FPU.CLIENTE_USUARIO = :Cliente)
                                  left outer join VEI_MODELO VM on (VM.EMPRESA = FS.EMPRESA  
                                                               and VM.MODELO = FS.MODELO) 
                                  left outer join (select VM2.EMPRESA, VM2.MODELO, VM2.MODELO_SELROZO 
                                                     from VEI_MODELO VM2 
                                                    where VM2.EMPRESA = :empresa) VM3 on (VM3.EMPRESA = :empresa 
                                                      and VM3.MODELO = VM.MODELO    
                                                      and VM3.MODELO_SELROZO = VM.MODELO_SELROZO)";
            }
            else
            {
                // Here VEI_COR is listed with a comma after the user join, and its link to FS
                // comes entirely from the WHERE text appended below.
                sql = @"Select FS.CHASSI Chassi, 
                                       FS.PLACA Placa, 
                                       FS.MODELO Modelo, 
                                       FS.ANO_FABRICACAO AnoFabricacao,
                                       FS.ANO_MODELO AnoModelo, 
                                       FS.CATEGORIA Categoria, 
                                       FS.KM_MEDIA KMMedia,
                                       FS.KM_ATUAL KMAtual, 
                                       FS.TIPO_VEICULO TipoVeiculo, 
                                       FS.COMBUSTIVEL Combustivel, 
                                       COR.DES_COR DesCor, 
                                       COR.COR Cor, 
                                       FS.GRUPO_MANUTENCAO GrupoManutencao
                                  from OFI_FICHA_SEGUIMENTO FS
                                 inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU
                                    on FPU.CHASSI  = FS.CHASSI
                                   and FPU.CLIENTE_USUARIO = :cliente
                                     , VEI_COR COR ";
            }

            // The WHERE clause is appended to either branch; both end so that the appended text
            // still forms a valid statement.
            if (ehChassi)
            {
                sql += @" where FS.CHASSI    = :chassi
                                   and COR.EMPRESA = FS.EMPRESA 
                                   and COR.COR = FS.COR";
            }
            else
            {
                sql += @"where FS.PLACA    = :placa
                                   and COR.EMPRESA = FS.EMPRESA 
                                   and COR.COR = FS.COR";
            }

            // Parameters are bound as in MontaSqlPlacaChassiChangeUm, with the client defaulted to
            // 0.
            return DbContext.Obter<ObterVeiculoChassiResult>(sql, new { empresa, cliente = cliente.GetValueOrDefault(0), placa, chassi });
        }

        /// <summary>
        /// Fixed form of the user-linked query: it always filters by plate and always requires the
        /// OFI_FICHA_PROPRIETARIO_USUARIO link to the client, with no brand branch.
        /// </summary>
        public ObterVeiculoChassiResult MontaSqlPlacaChassiChangeTres(int empresa, int? cliente, string placa)
        {
            string sql = "";

            sql = @"Select FS.CHASSI Chassi, 
                                   FS.PLACA Placa, 
                                   FS.MODELO Modelo, 
                                   FS.ANO_FABRICACAO AnoFabricacao,
                                   FS.ANO_MODELO AnoModelo, 
                                   FS.CATEGORIA Categoria, 
                                   FS.KM_MEDIA KMMedia,
                                   FS.KM_ATUAL KMAtual, 
                                   FS.TIPO_VEICULO TipoVeiculo, 
                                   FS.COMBUSTIVEL Combustivel, 
                                   COR.DES_COR DesCor, 
                                   COR.COR Cor, 
                                   FS.GRUPO_MANUTENCAO GrupoManutencao
                              from OFI_FICHA_SEGUIMENTO FS
                             inner join OFI_FICHA_PROPRIETARIO_USUARIO FPU
                                on FPU.CHASSI  = FS.CHASSI
                               and FPU.CLIENTE_USUARIO = :cliente
                                 , VEI_COR COR
                             where FS.PLACA    = :placa
                               and COR.EMPRESA = FS.EMPRESA
                               and COR.COR = FS.COR";

            return DbContext.Obter<ObterVeiculoChassiResult>(sql, new { empresa, cliente = cliente.GetValueOrDefault(0), placa });
        }

        /// <summary>
        /// Sets VINCULADO_CATALOGO, "S" by default, on every record with the given chassis, inside
        /// the caller's transaction when one is passed.
        /// </summary>
        public void UpdateVinculadoCatalogo(string chassi, string vinculadoCatalogo = "S", IDbTransaction transaction = null)
        {
            var sql = @"UPDATE OFI_FICHA_SEGUIMENTO
                           SET VINCULADO_CATALOGO = :vinculadoCatalogo
                           WHERE CHASSI = :Chassi";

            DbContext.Execute(sql, new { Chassi = chassi, vinculadoCatalogo }, transaction);
        }

        /// <summary>
        /// Follows the chassis through VEI_MODELO to VEI_FAMILIA with inner joins, so a record
        /// whose model or family is missing yields no family type.
        /// </summary>
        public string BuscaTipoFamilia(string chassi)
        {
            return DbContext.Obter<string>(@" select VF.TIPO_FAMILIA 
                  from OFI_FICHA_SEGUIMENTO OFS 
                       inner join VEI_MODELO VM  on (OFS.EMPRESA = VM.EMPRESA 
                                                and OFS.MODELO  = VM.MODELO) 
                       inner join VEI_FAMILIA VF on (VM.EMPRESA  = VF.EMPRESA
                                                and VM.FAMILIA  = VF.FAMILIA) 
                 where OFS.CHASSI = :chassi ", new { chassi });
        }
        /// <summary>
        /// Lists the brand, family description, model and manufacturing year of every vehicle the
        /// client currently owns, sorted by brand, family and model. Vehicles lacking a model,
        /// family or brand row are left out by the inner joins.
        /// </summary>
        public List<FichaSeguimtnoRegistroVisitaModel> ListaFrotaRegistroVisita(int cliente)
        {
            var sql = @" select GM.MARCA Marca,
                                   FM.DES_FAMILIA DesFamilia,
                                   OFS.MODELO Modelo,
                                   OFS.ANO_FABRICACAO AnoFabricacao
                            from OFI_FICHA_SEGUIMENTO OFS
                            inner join OFI_FICHA_PROPRIETARIO OFP on (OFS.CHASSI = OFP.CHASSI 
								                                        and OFP.PROPRIETARIO_ATUAL = 'S')
                            inner join VEI_MODELO VM on (VM.EMPRESA = OFS.EMPRESA 
							                                and VM.MODELO  = OFS.MODELO)
                            inner join VEI_FAMILIA FM on (VM.EMPRESA = FM.EMPRESA 
							                                and VM.FAMILIA = FM.FAMILIA)
                            inner join GER_MARCA GM on (FM.MARCA = GM.MARCA)
                            where OFP.CLIENTE = :cliente
                            order by GM.MARCA, FM.DES_FAMILIA, OFS.MODELO ";

            return DbContext.ObterLista<FichaSeguimtnoRegistroVisitaModel>(sql, new { cliente });

        }
        /// <summary>
        /// For the "RENA" brand only, throws a BeltaroException with code 412 when a kit of type
        /// 'CON' is found for the chassis's service contract; for any other brand it returns
        /// without querying.
        /// </summary>
        public void ValidaRenaultChassiChange(string marca, string chassi)
        {
            string sql = "";

            if (CNPMarcas.VerificaMarca(marca, "RENA"))
            {
                // The name of the substring function differs between the two databases, so it is
                // chosen here and spliced into the SQL text.
                var SUBSTRING = "SUBSTRING";
                if (DbContext.IsOracle())
                {
                    SUBSTRING = "SUBSTR";
                }

                // A kit matches a contract when model, contract type and the first 10 characters
                // of the contract's engine agree, and when the vehicle record has the kit's model
                // and manufacturing years.
                sql = @"SELECT RC.CHASSI
                          from PEC_KIT PK
                         inner join VEI_MODELO VM on (VM.EMPRESA = PK.EMPRESA
                                                 and VM.MODELO_SEMI_CLARO = PK.MODELO_SEMI_CLARO)
                         inner join REN_CONTRATO RC on (VM.MODELO_SEMI_CLARO = RC.MODELO_SEMI_CLARO
                                                    and PK.TIPO_CONTRATO = RC.TIPO_CONTRATO
                                                    and PK.MOTOR1 = " + SUBSTRING + @" (RC.MOTOR, 1,10))
                         inner join OFI_FICHA_SEGUIMENTO OFS on (RC.CHASSI = OFS.CHASSI
                                                              and PK.ANO_MODELO = OFS.ANO_MODELO
                                                              and PK.ANO_FABRICACAO = OFS.ANO_FABRICACAO)
                          left outer join PEC_KIT_DESC_OS DES ON (DES.EMPRESA = PK.EMPRESA
                                                               and DES.KIT = PK.KIT)
                         where PK.KIT_ATIVO = 'S'
                           and PK.TIPO_REGISTRO = 'CON'
                           and RC.CHASSI = :chassi";

                // The numeric type name also differs per database. A kit counts only if its
                // description, read as a number, is at most the contract mileage plus 1000, so
                // with RC.KM = 20000 descriptions up to 21000 qualify. Kits without a
                // PEC_KIT_DESC_OS row fail this comparison because it involves NULL.
                if (DbContext.IsOracle())
                {
                    sql += " and CAST(DES.DESCRICAO_OS as number) <= (cast(RC.KM as number) + 1000) ";
                }
                else
                {
                    sql += " and CAST(DES.DESCRICAO_OS as numeric) <= (cast(RC.KM as numeric) + 1000) ";
                }


                var retorno = DbContext.Obter<string>(sql, new { chassi });

                // Any returned chassis means at least one qualifying kit exists, which blocks the
                // caller with the exception.
                if (retorno != null)
                {
                    throw new BeltaroException(
                        "Este chassi contém Contrato de Serviços disponíveis. \n Verifique o Contrato na inclusão de kits.", null, 412, "", null);
                }
            }
        }

        /// <summary>
        /// Stamps DTA_ULT_AGENDA_PERIODO_TROCA with the current local date and time on the records
        /// whose chassis appear in the filter string.
        /// </summary>
        public void SalvaDtaUltAgendaPeriodoTroca(string filtroChassi)
        {
            var chassis = CNPUtils.FiltroVirgula(filtroChassi);
            // The database type decides how CNPUtils.DataHoraPSql formats the timestamp.
            TipoBanco banco = DbContext.IsOracle() ? TipoBanco.Oracle : TipoBanco.SqlServer;

            // The timestamp is written into the SQL text as a literal rather than bound as a
            // parameter; only the chassis list is bound.
            var sql = @" update OFI_FICHA_SEGUIMENTO 
                         set DTA_ULT_AGENDA_PERIODO_TROCA = " + CNPUtils.DataHoraPSql(DateTime.Now, banco == TipoBanco.Oracle) + @"
                         where CHASSI in ( :chassi )";

            // The list from CNPUtils.FiltroVirgula is passed whole as the :chassi parameter inside
            // IN ( ), so how it expands depends on DbContext.
            DbContext.Execute(sql, new { chassi = chassis });
        }

        public DadosFichaSeguimentoAvaliacao RetornaDadosFichaSeguimentoAvaliacao(string placa, IDbTransaction transaction = null)
        {
            // The plate is matched exactly as given, without the trimming and hyphen removal done
            // in ObterChassiPelaPlaca.
            return DbContext.Obter<DadosFichaSeguimentoAvaliacao>(@"select PLACA Placa,
                                                                 CHASSI Chassi,
                                                                 MODELO Modelo,
                                                                 VERSAO Versao,
                                                                 COR Cor,
                                                                 COMBUSTIVEL Combustivel,
                                                                 ANO_FABRICACAO AnoFabricacao,
                                                                 ANO_MODELO AnoModelo,
                                                                 PORTAS Portas,
                                                                 RENAVAM Renavam,
                                                                 KM_ATUAL KmAtual,
                                                                 CILINDRADA Cilindrada,
                                                                 POTENCIA_MOTOR PotenciaMotor,
                                                                 ALARME Alarme
                                                            from OFI_FICHA_SEGUIMENTO
                                                           where PLACA = :placa", new { placa }, transaction);
        }

        public DateTime? ObterDataVenda(string chassi)
        {
            var sql = @"SELECT OFS.DTA_VENDA FROM OFI_FICHA_SEGUIMENTO OFS WHERE OFS.CHASSI = :chassi";

            // Reads the sale date of the record with the given chassis as a nullable DateTime.
            return DbContext.ExecuteScalar<DateTime?>(sql, new { chassi });
        }
    }

}
