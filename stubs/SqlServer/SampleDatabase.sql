-- Stand-in for SQL Server (test and development use only): the sample database "Sample", loaded
-- into SQLite at every start of the stand-in. The catalog (attached as sys) holds SQL Server's
-- catalog views with their column names and types; the data lives in dbo and Sales.
-- {OBJECT_COLUMNS} is replaced by the columns of sys.objects. nvarchar(-1) stands for nvarchar(max).

CREATE TABLE sys.databases (name sysname NOT NULL, database_id int NOT NULL, create_date datetime NOT NULL, compatibility_level tinyint, collation_name sysname, state_desc nvarchar(60));
INSERT INTO sys.databases VALUES
 ('master', 1, '2003-04-08 09:13:36.390', 150, 'SQL_Latin1_General_CP1_CI_AS', 'ONLINE'),
 ('tempdb', 2, '2024-01-15 09:00:00.000', 150, 'SQL_Latin1_General_CP1_CI_AS', 'ONLINE'),
 ('model', 3, '2003-04-08 09:13:36.390', 150, 'SQL_Latin1_General_CP1_CI_AS', 'ONLINE'),
 ('msdb', 4, '2019-09-24 14:21:42.270', 150, 'SQL_Latin1_General_CP1_CI_AS', 'ONLINE'),
 ('Sample', 5, '2024-01-15 10:00:00.000', 150, 'SQL_Latin1_General_CP1_CI_AS', 'ONLINE');

CREATE TABLE sys.schemas (name sysname NOT NULL, schema_id int NOT NULL, principal_id int);
INSERT INTO sys.schemas VALUES ('dbo', 1, 1), ('guest', 2, 2), ('INFORMATION_SCHEMA', 3, 3), ('sys', 4, 4), ('Sales', 5, 1);

CREATE TABLE sys.objects ({OBJECT_COLUMNS});
INSERT INTO sys.objects SELECT column1, column2, NULL, column3, column4, column5, column6, '2024-01-15 10:00:00.000', '2024-01-15 10:00:00.000', 0, 0, 0 FROM (VALUES
 ('Customers', 245575913, 1, 0, 'U ', 'USER_TABLE'),
 ('Products', 277576027, 1, 0, 'U ', 'USER_TABLE'),
 ('Orders', 309576141, 5, 0, 'U ', 'USER_TABLE'),
 ('OrderLines', 341576255, 5, 0, 'U ', 'USER_TABLE'),
 ('Shipments', 373576369, 5, 0, 'U ', 'USER_TABLE'),
 ('OrderSummary', 405576483, 5, 0, 'V ', 'VIEW'),
 ('GetCustomerOrders', 437576597, 1, 0, 'P ', 'SQL_STORED_PROCEDURE'),
 ('AddOrder', 469576711, 5, 0, 'P ', 'SQL_STORED_PROCEDURE'),
 ('OrderTotal', 501576825, 1, 0, 'FN', 'SQL_SCALAR_FUNCTION'),
 ('CustomerOrders', 533576939, 5, 0, 'IF', 'SQL_INLINE_TABLE_VALUED_FUNCTION'),
 ('trOrders_Status', 565577053, 5, 309576141, 'TR', 'SQL_TRIGGER'),
 ('PK_Customers', 597577167, 1, 245575913, 'PK', 'PRIMARY_KEY_CONSTRAINT'),
 ('UX_Customers_Email', 613577224, 1, 245575913, 'UQ', 'UNIQUE_CONSTRAINT'),
 ('DF_Customers_CreatedOn', 629577281, 1, 245575913, 'D ', 'DEFAULT_CONSTRAINT'),
 ('PK_Products', 645577338, 1, 277576027, 'PK', 'PRIMARY_KEY_CONSTRAINT'),
 ('DF_Products_Price', 661577395, 1, 277576027, 'D ', 'DEFAULT_CONSTRAINT'),
 ('DF_Products_Active', 677577452, 1, 277576027, 'D ', 'DEFAULT_CONSTRAINT'),
 ('PK_Orders', 693577509, 5, 309576141, 'PK', 'PRIMARY_KEY_CONSTRAINT'),
 ('DF_Orders_OrderDate', 709577566, 5, 309576141, 'D ', 'DEFAULT_CONSTRAINT'),
 ('DF_Orders_Status', 725577623, 5, 309576141, 'D ', 'DEFAULT_CONSTRAINT'),
 ('FK_Orders_Customers', 741577680, 5, 309576141, 'F ', 'FOREIGN_KEY_CONSTRAINT'),
 ('PK_OrderLines', 757577737, 5, 341576255, 'PK', 'PRIMARY_KEY_CONSTRAINT'),
 ('DF_OrderLines_Quantity', 773577794, 5, 341576255, 'D ', 'DEFAULT_CONSTRAINT'),
 ('FK_OrderLines_Orders', 789577851, 5, 341576255, 'F ', 'FOREIGN_KEY_CONSTRAINT'),
 ('FK_OrderLines_Products', 805577908, 5, 341576255, 'F ', 'FOREIGN_KEY_CONSTRAINT'),
 ('PK_Shipments', 821577965, 5, 373576369, 'PK', 'PRIMARY_KEY_CONSTRAINT'),
 ('FK_Shipments_OrderLines', 837578022, 5, 373576369, 'F ', 'FOREIGN_KEY_CONSTRAINT'));

CREATE TABLE sys.tables ({OBJECT_COLUMNS}, lob_data_space_id int, filestream_data_space_id int, max_column_id_used int, lock_on_bulk_load bit, uses_ansi_nulls bit,
 is_replicated bit, has_replication_filter bit, is_merge_published bit, is_sync_tran_subscribed bit, has_unchecked_assembly_data bit, text_in_row_limit int,
 large_value_types_out_of_row bit, is_tracked_by_cdc bit, lock_escalation tinyint, lock_escalation_desc nvarchar(60), is_filetable bit, is_memory_optimized bit,
 durability tinyint, durability_desc nvarchar(60), temporal_type tinyint, temporal_type_desc nvarchar(60), history_table_id int, is_remote_data_archive_enabled bit, is_external bit);
INSERT INTO sys.tables SELECT o.*, CASE o.object_id WHEN 245575913 THEN 1 ELSE 0 END, NULL, CASE o.object_id WHEN 245575913 THEN 6 ELSE 4 END,
 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'TABLE', 0, 0, 0, 'SCHEMA_AND_DATA', 0, 'NON_TEMPORAL_TABLE', NULL, 0, 0 FROM sys.objects o WHERE o.type = 'U ';

CREATE TABLE sys.views ({OBJECT_COLUMNS}, is_replicated bit, has_replication_filter bit, has_opaque_metadata bit, has_unchecked_assembly_data bit, with_check_option bit, is_date_correlation_view bit, is_tracked_by_cdc bit);
INSERT INTO sys.views SELECT o.*, 0, 0, 0, 0, 0, 0, 0 FROM sys.objects o WHERE o.type = 'V ';

CREATE TABLE sys.procedures ({OBJECT_COLUMNS}, is_auto_executed bit, is_execution_replicated bit, is_repl_serializable_only bit, skips_repl_constraints bit);
INSERT INTO sys.procedures SELECT o.*, 0, 0, 0, 0 FROM sys.objects o WHERE o.type = 'P ';

CREATE TABLE sys.types (name sysname NOT NULL, system_type_id tinyint NOT NULL, user_type_id int NOT NULL, schema_id int NOT NULL, principal_id int, max_length smallint NOT NULL,
 precision tinyint NOT NULL, scale tinyint NOT NULL, collation_name sysname, is_nullable bit, is_user_defined bit NOT NULL, is_assembly_type bit NOT NULL,
 default_object_id int NOT NULL, rule_object_id int NOT NULL, is_table_type bit NOT NULL);
INSERT INTO sys.types SELECT column1, column2, column3, CASE WHEN column3 > 256 THEN 1 ELSE 4 END, NULL, column4, column5, column6,
 CASE WHEN column7 = 1 THEN 'SQL_Latin1_General_CP1_CI_AS' END, column8, CASE WHEN column3 > 256 THEN 1 ELSE 0 END, CASE WHEN column3 BETWEEN 128 AND 130 THEN 1 ELSE 0 END, 0, 0, 0 FROM (VALUES
 ('image', 34, 34, 16, 0, 0, 0, 1), ('text', 35, 35, 16, 0, 0, 1, 1), ('uniqueidentifier', 36, 36, 16, 0, 0, 0, 1),
 ('date', 40, 40, 3, 10, 0, 0, 1), ('time', 41, 41, 5, 16, 7, 0, 1), ('datetime2', 42, 42, 8, 27, 7, 0, 1), ('datetimeoffset', 43, 43, 10, 34, 7, 0, 1),
 ('tinyint', 48, 48, 1, 3, 0, 0, 1), ('smallint', 52, 52, 2, 5, 0, 0, 1), ('int', 56, 56, 4, 10, 0, 0, 1), ('smalldatetime', 58, 58, 4, 16, 0, 0, 1),
 ('real', 59, 59, 4, 24, 0, 0, 1), ('money', 60, 60, 8, 19, 4, 0, 1), ('datetime', 61, 61, 8, 23, 3, 0, 1), ('float', 62, 62, 8, 53, 0, 0, 1),
 ('sql_variant', 98, 98, 8016, 0, 0, 0, 1), ('ntext', 99, 99, 16, 0, 0, 1, 1), ('bit', 104, 104, 1, 1, 0, 0, 1), ('decimal', 106, 106, 17, 38, 38, 0, 1),
 ('numeric', 108, 108, 17, 38, 38, 0, 1), ('smallmoney', 122, 122, 4, 10, 4, 0, 1), ('bigint', 127, 127, 8, 19, 0, 0, 1),
 ('hierarchyid', 240, 128, 892, 0, 0, 0, 1), ('geometry', 240, 129, -1, 0, 0, 0, 1), ('geography', 240, 130, -1, 0, 0, 0, 1),
 ('varbinary', 165, 165, 8000, 0, 0, 0, 1), ('varchar', 167, 167, 8000, 0, 0, 1, 1), ('binary', 173, 173, 8000, 0, 0, 0, 1), ('char', 175, 175, 8000, 0, 0, 1, 1),
 ('timestamp', 189, 189, 8, 0, 0, 0, 0), ('nvarchar', 231, 231, 8000, 0, 0, 1, 1), ('nchar', 239, 239, 8000, 0, 0, 1, 1), ('xml', 241, 241, -1, 0, 0, 0, 1),
 ('sysname', 231, 256, 256, 0, 0, 1, 0), ('Phone', 167, 257, 20, 0, 0, 1, 1));

CREATE TABLE sys.columns (object_id int NOT NULL, name sysname, column_id int NOT NULL, system_type_id tinyint NOT NULL, user_type_id int NOT NULL, max_length smallint NOT NULL,
 precision tinyint NOT NULL, scale tinyint NOT NULL, collation_name sysname, is_nullable bit, is_ansi_padded bit NOT NULL, is_rowguidcol bit NOT NULL, is_identity bit NOT NULL,
 is_computed bit NOT NULL, is_filestream bit NOT NULL, is_replicated bit, is_non_sql_subscribed bit, is_merge_published bit, is_dts_replicated bit, is_xml_document bit NOT NULL,
 xml_collection_id int NOT NULL, default_object_id int NOT NULL, rule_object_id int NOT NULL, is_sparse bit, is_column_set bit);
INSERT INTO sys.columns SELECT c.column1, c.column2, c.column3, t.system_type_id, t.user_type_id, CASE WHEN c.column5 IS NULL THEN t.max_length ELSE c.column5 END,
 CASE WHEN c.column6 IS NULL THEN t.precision ELSE c.column6 END, CASE WHEN c.column7 IS NULL THEN t.scale ELSE c.column7 END, t.collation_name, c.column8,
 CASE WHEN t.collation_name IS NOT NULL THEN 1 ELSE 0 END, 0, c.column9, 0, 0, 0, 0, 0, 0, 0, 0, c.column10, 0, 0, 0
 FROM (VALUES
 (245575913, 'CustomerID', 1, 'int', NULL, NULL, NULL, 0, 1, 0), (245575913, 'Name', 2, 'nvarchar', 200, NULL, NULL, 0, 0, 0),
 (245575913, 'Email', 3, 'nvarchar', 400, NULL, NULL, 1, 0, 0), (245575913, 'Phone', 4, 'Phone', NULL, NULL, NULL, 1, 0, 0),
 (245575913, 'Notes', 5, 'nvarchar', -1, NULL, NULL, 1, 0, 0), (245575913, 'CreatedOn', 6, 'datetime', NULL, NULL, NULL, 0, 0, 629577281),
 (277576027, 'ProductID', 1, 'int', NULL, NULL, NULL, 0, 0, 0), (277576027, 'Name', 2, 'nvarchar', 100, NULL, NULL, 0, 0, 0),
 (277576027, 'Price', 3, 'decimal', 9, 10, 2, 0, 0, 661577395), (277576027, 'Active', 4, 'bit', NULL, NULL, NULL, 0, 0, 677577452),
 (309576141, 'OrderID', 1, 'int', NULL, NULL, NULL, 0, 1, 0), (309576141, 'CustomerID', 2, 'int', NULL, NULL, NULL, 0, 0, 0),
 (309576141, 'OrderDate', 3, 'datetime', NULL, NULL, NULL, 0, 0, 709577566), (309576141, 'Status', 4, 'char', 1, NULL, NULL, 0, 0, 725577623),
 (341576255, 'OrderID', 1, 'int', NULL, NULL, NULL, 0, 0, 0), (341576255, 'LineNumber', 2, 'int', NULL, NULL, NULL, 0, 0, 0),
 (341576255, 'ProductID', 3, 'int', NULL, NULL, NULL, 0, 0, 0), (341576255, 'Quantity', 4, 'smallint', NULL, NULL, NULL, 0, 0, 773577794),
 (373576369, 'ShipmentID', 1, 'int', NULL, NULL, NULL, 0, 1, 0), (373576369, 'OrderID', 2, 'int', NULL, NULL, NULL, 0, 0, 0),
 (373576369, 'LineNumber', 3, 'int', NULL, NULL, NULL, 0, 0, 0), (373576369, 'ShippedOn', 4, 'datetime', NULL, NULL, NULL, 1, 0, 0),
 (405576483, 'OrderID', 1, 'int', NULL, NULL, NULL, 0, 0, 0), (405576483, 'CustomerName', 2, 'nvarchar', 200, NULL, NULL, 0, 0, 0),
 (405576483, 'OrderDate', 3, 'datetime', NULL, NULL, NULL, 0, 0, 0), (405576483, 'LineCount', 4, 'int', NULL, NULL, NULL, 1, 0, 0),
 (533576939, 'OrderID', 1, 'int', NULL, NULL, NULL, 0, 0, 0), (533576939, 'OrderDate', 2, 'datetime', NULL, NULL, NULL, 0, 0, 0)
 ) c JOIN sys.types t ON t.name = c.column4;

CREATE TABLE sys.default_constraints ({OBJECT_COLUMNS}, parent_column_id int NOT NULL, definition nvarchar(-1), is_system_named bit NOT NULL);
INSERT INTO sys.default_constraints SELECT o.*, d.column2, d.column3, 0 FROM sys.objects o JOIN (VALUES
 (629577281, 6, '(getdate())'), (661577395, 3, '((0))'), (677577452, 4, '((1))'), (709577566, 3, '(getdate())'), (725577623, 4, '(''N'')'), (773577794, 4, '((1))')
 ) d ON d.column1 = o.object_id;

CREATE TABLE sys.key_constraints ({OBJECT_COLUMNS}, unique_index_id int, is_system_named bit NOT NULL, is_enforced bit);
INSERT INTO sys.key_constraints SELECT o.*, CASE o.type WHEN 'UQ' THEN 2 ELSE 1 END, 0, 1 FROM sys.objects o WHERE o.type IN ('PK', 'UQ');

CREATE TABLE sys.foreign_keys ({OBJECT_COLUMNS}, referenced_object_id int, key_index_id int, is_disabled bit NOT NULL, is_not_for_replication bit NOT NULL,
 is_not_trusted bit NOT NULL, delete_referential_action tinyint, delete_referential_action_desc nvarchar(60), update_referential_action tinyint,
 update_referential_action_desc nvarchar(60), is_system_named bit NOT NULL);
INSERT INTO sys.foreign_keys SELECT o.*, f.column2, 1, 0, 0, 0, 0, 'NO_ACTION', 0, 'NO_ACTION', 0 FROM sys.objects o JOIN (VALUES
 (741577680, 245575913), (789577851, 309576141), (805577908, 277576027), (837578022, 341576255)) f ON f.column1 = o.object_id;

CREATE TABLE sys.foreign_key_columns (constraint_object_id int NOT NULL, constraint_column_id int NOT NULL, parent_object_id int NOT NULL, parent_column_id int NOT NULL,
 referenced_object_id int NOT NULL, referenced_column_id int NOT NULL);
INSERT INTO sys.foreign_key_columns VALUES (741577680, 1, 309576141, 2, 245575913, 1), (789577851, 1, 341576255, 1, 309576141, 1),
 (805577908, 1, 341576255, 3, 277576027, 1), (837578022, 1, 373576369, 2, 341576255, 1), (837578022, 2, 373576369, 3, 341576255, 2);

CREATE TABLE sys.indexes (object_id int NOT NULL, name sysname, index_id int NOT NULL, type tinyint NOT NULL, type_desc nvarchar(60), is_unique bit, data_space_id int,
 ignore_dup_key bit, is_primary_key bit, is_unique_constraint bit, fill_factor tinyint NOT NULL, is_padded bit, is_disabled bit, is_hypothetical bit,
 allow_row_locks bit, allow_page_locks bit, has_filter bit, filter_definition nvarchar(-1));
INSERT INTO sys.indexes SELECT column1, column2, column3, CASE column3 WHEN 1 THEN 1 ELSE 2 END, CASE column3 WHEN 1 THEN 'CLUSTERED' ELSE 'NONCLUSTERED' END,
 column4, 1, 0, column5, column6, 0, 0, 0, 0, 1, 1, 0, NULL FROM (VALUES
 (245575913, 'PK_Customers', 1, 1, 1, 0), (245575913, 'UX_Customers_Email', 2, 1, 0, 1), (277576027, 'PK_Products', 1, 1, 1, 0), (277576027, 'IX_Products_Name', 2, 0, 0, 0),
 (309576141, 'PK_Orders', 1, 1, 1, 0), (309576141, 'IX_Orders_CustomerID', 2, 0, 0, 0), (341576255, 'PK_OrderLines', 1, 1, 1, 0), (373576369, 'PK_Shipments', 1, 1, 1, 0));

CREATE TABLE sys.index_columns (object_id int NOT NULL, index_id int NOT NULL, index_column_id int NOT NULL, column_id int NOT NULL, key_ordinal tinyint NOT NULL,
 partition_ordinal tinyint NOT NULL, is_descending_key bit, is_included_column bit);
INSERT INTO sys.index_columns SELECT column1, column2, column3, column4, column5, 0, 0, column5 = 0 FROM (VALUES
 (245575913, 1, 1, 1, 1), (245575913, 2, 1, 3, 1), (277576027, 1, 1, 1, 1), (277576027, 2, 1, 2, 1), (277576027, 2, 2, 3, 0),
 (309576141, 1, 1, 1, 1), (309576141, 2, 1, 2, 1), (341576255, 1, 1, 1, 1), (341576255, 1, 2, 2, 2), (373576369, 1, 1, 1, 1));

CREATE TABLE sys.partitions (partition_id bigint NOT NULL, object_id int NOT NULL, index_id int NOT NULL, partition_number int NOT NULL, hobt_id bigint NOT NULL,
 rows bigint, filestream_filegroup_id smallint NOT NULL, data_compression tinyint NOT NULL, data_compression_desc nvarchar(60));
INSERT INTO sys.partitions SELECT 72057594043170816 + 65536 * (object_id % 1000 + index_id), object_id, index_id, 1, 72057594043170816 + 65536 * (object_id % 1000 + index_id),
 0, 0, 0, 'NONE' FROM sys.indexes;

CREATE TABLE sys.triggers (name sysname NOT NULL, object_id int NOT NULL, parent_class tinyint NOT NULL, parent_class_desc nvarchar(60), parent_id int NOT NULL, type char(2) NOT NULL,
 type_desc nvarchar(60), create_date datetime NOT NULL, modify_date datetime NOT NULL, is_ms_shipped bit NOT NULL, is_disabled bit NOT NULL, is_not_for_replication bit NOT NULL,
 is_instead_of_trigger bit NOT NULL);
INSERT INTO sys.triggers SELECT name, object_id, 1, 'OBJECT_OR_COLUMN', parent_object_id, type, type_desc, create_date, modify_date, 0, 0, 0, 0 FROM sys.objects WHERE type = 'TR';

CREATE TABLE sys.trigger_events (object_id int NOT NULL, type int NOT NULL, type_desc nvarchar(60), is_trigger_event bit, event_group_type int, event_group_type_desc nvarchar(60));
INSERT INTO sys.trigger_events VALUES (565577053, 1, 'INSERT', 1, NULL, NULL), (565577053, 2, 'UPDATE', 1, NULL, NULL);

CREATE TABLE sys.parameters (object_id int NOT NULL, name sysname, parameter_id int NOT NULL, system_type_id tinyint NOT NULL, user_type_id int NOT NULL, max_length smallint NOT NULL,
 precision tinyint NOT NULL, scale tinyint NOT NULL, is_output bit NOT NULL, is_cursor_ref bit NOT NULL, has_default_value bit NOT NULL, is_xml_document bit NOT NULL,
 default_value nvarchar(4000), xml_collection_id int NOT NULL, is_readonly bit NOT NULL, is_nullable bit);
INSERT INTO sys.parameters SELECT p.column1, p.column2, p.column3, t.system_type_id, t.user_type_id, CASE WHEN p.column5 IS NULL THEN t.max_length ELSE p.column5 END,
 CASE WHEN p.column6 IS NULL THEN t.precision ELSE p.column6 END, CASE WHEN p.column7 IS NULL THEN t.scale ELSE p.column7 END, p.column8, 0, 0, 0, NULL, 0, 0, 1
 FROM (VALUES
 (437576597, '@CustomerID', 1, 'int', NULL, NULL, NULL, 0), (437576597, '@Since', 2, 'datetime', NULL, NULL, NULL, 0),
 (437576597, '@Status', 3, 'char', 1, NULL, NULL, 0), (437576597, '@OrderCount', 4, 'int', NULL, NULL, NULL, 1),
 (469576711, '@CustomerID', 1, 'int', NULL, NULL, NULL, 0), (469576711, '@OrderID', 2, 'int', NULL, NULL, NULL, 1),
 (501576825, '', 0, 'decimal', 9, 18, 2, 1), (501576825, '@OrderID', 1, 'int', NULL, NULL, NULL, 0),
 (533576939, '@CustomerID', 1, 'int', NULL, NULL, NULL, 0), (533576939, '@Status', 2, 'char', 1, NULL, NULL, 0)
 ) p JOIN sys.types t ON t.name = p.column4;

CREATE TABLE sys.sql_modules (object_id int NOT NULL, definition nvarchar(-1), uses_ansi_nulls bit, uses_quoted_identifier bit, is_schema_bound bit, uses_database_collation bit,
 is_recompiled bit, null_on_null_input bit, execute_as_principal_id int, uses_native_compilation bit);
INSERT INTO sys.sql_modules SELECT column1, column2, 1, 1, 0, 1, 0, 0, NULL, 0 FROM (VALUES
 (405576483, 'CREATE VIEW [Sales].[OrderSummary]
AS
SELECT o.OrderID, c.Name AS CustomerName, o.OrderDate, COUNT(ol.LineNumber) AS LineCount
FROM Sales.Orders AS o
    INNER JOIN dbo.Customers AS c ON c.CustomerID = o.CustomerID
    LEFT JOIN Sales.OrderLines AS ol ON ol.OrderID = o.OrderID
GROUP BY o.OrderID, c.Name, o.OrderDate
'),
 (437576597, 'CREATE PROCEDURE [dbo].[GetCustomerOrders]
    @CustomerID int,
    @Since datetime = NULL,
    @Status char(1) = ''N'',
    @OrderCount int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;

    SELECT o.OrderID, o.OrderDate, o.Status
    FROM Sales.Orders AS o
    WHERE o.CustomerID = @CustomerID
        AND (@Since IS NULL OR o.OrderDate >= @Since)
        AND o.Status = @Status
    ORDER BY o.OrderID;

    SET @OrderCount = @@ROWCOUNT;
END
'),
 (469576711, 'CREATE PROCEDURE [Sales].[AddOrder]
    @CustomerID int,
    @OrderID int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;

    INSERT INTO Sales.Orders (CustomerID) VALUES (@CustomerID);

    SET @OrderID = SCOPE_IDENTITY();
END
'),
 (501576825, 'CREATE FUNCTION [dbo].[OrderTotal] (@OrderID int)
RETURNS decimal(18,2)
AS
BEGIN
    RETURN (SELECT ISNULL(SUM(ol.Quantity * p.Price), 0)
        FROM Sales.OrderLines AS ol
            INNER JOIN dbo.Products AS p ON p.ProductID = ol.ProductID
        WHERE ol.OrderID = @OrderID);
END
'),
 (533576939, 'CREATE FUNCTION [Sales].[CustomerOrders] (@CustomerID int, @Status char(1) = ''N'')
RETURNS TABLE
AS
RETURN
(
    SELECT OrderID, OrderDate
    FROM Sales.Orders
    WHERE CustomerID = @CustomerID AND Status = @Status
)
'),
 (565577053, 'CREATE TRIGGER [Sales].[trOrders_Status] ON [Sales].[Orders]
AFTER INSERT, UPDATE
AS
BEGIN
    SET NOCOUNT ON;

    IF EXISTS (SELECT * FROM inserted WHERE Status NOT IN (''N'', ''S'', ''C''))
    BEGIN
        RAISERROR (''Status must be N, S or C.'', 16, 1);
        ROLLBACK TRANSACTION;
    END
END
'));

CREATE TABLE sys.sql_dependencies (class tinyint NOT NULL, class_desc nvarchar(60), object_id int NOT NULL, column_id int NOT NULL, referenced_major_id int NOT NULL,
 referenced_minor_id int NOT NULL, is_selected bit NOT NULL, is_updated bit NOT NULL, is_select_all bit NOT NULL);
INSERT INTO sys.sql_dependencies SELECT 0, 'OBJECT_OR_COLUMN_REFERENCE_NON_SCHEMA_BOUND', column1, 0, column2, column3, column4, column4 = 0, 0 FROM (VALUES
 (405576483, 309576141, 1, 1), (405576483, 309576141, 2, 1), (405576483, 309576141, 3, 1), (405576483, 245575913, 1, 1), (405576483, 245575913, 2, 1),
 (405576483, 341576255, 1, 1),
 (437576597, 309576141, 1, 1), (437576597, 309576141, 2, 1), (437576597, 309576141, 3, 1), (437576597, 309576141, 4, 1),
 (469576711, 309576141, 2, 0),
 (501576825, 341576255, 1, 1), (501576825, 341576255, 3, 1), (501576825, 341576255, 4, 1), (501576825, 277576027, 1, 1), (501576825, 277576027, 3, 1),
 (533576939, 309576141, 1, 1), (533576939, 309576141, 2, 1), (533576939, 309576141, 3, 1), (533576939, 309576141, 4, 1));

CREATE TABLE sys.extended_properties (class tinyint NOT NULL, class_desc nvarchar(60), major_id int NOT NULL, minor_id int NOT NULL, name sysname NOT NULL, value nvarchar(4000));
INSERT INTO sys.extended_properties SELECT column1, CASE column1 WHEN 0 THEN 'DATABASE' WHEN 1 THEN 'OBJECT_OR_COLUMN' WHEN 2 THEN 'PARAMETER' WHEN 3 THEN 'SCHEMA' ELSE 'INDEX' END,
 column2, column3, 'MS_Description', column4 FROM (VALUES
 (0, 0, 0, 'Sample shop database'), (3, 5, 0, 'Order processing'),
 (1, 245575913, 0, 'People who buy'), (1, 245575913, 1, 'Customer key'), (1, 245575913, 2, 'Full name'),
 (7, 309576141, 2, 'Finds orders by customer'), (1, 565577053, 0, 'Keeps status valid'),
 (1, 405576483, 0, 'One row per order'), (1, 405576483, 2, 'Name of the customer'),
 (1, 437576597, 0, 'Orders of one customer'), (2, 437576597, 1, 'Whose orders'), (1, 501576825, 0, 'Total of an order'));

-- The data. INTEGER PRIMARY KEY columns are the identities (their type reads as int).
CREATE TABLE dbo.Customers (CustomerID INTEGER NOT NULL PRIMARY KEY, Name nvarchar(100) NOT NULL, Email nvarchar(200), Phone varchar(20), Notes nvarchar(-1),
 CreatedOn datetime NOT NULL DEFAULT CURRENT_TIMESTAMP);
INSERT INTO dbo.Customers VALUES
 (1, 'Alice Archer', 'alice@example.com', '555-0101', NULL, '2024-01-10 09:00:00.000'),
 (2, 'Bob Baker', 'bob@example.com', NULL, 'Prefers phone calls', '2024-01-11 14:30:00.000'),
 (3, 'Carol Chen', NULL, '555-0103', NULL, '2024-01-12 08:15:00.000');

CREATE TABLE dbo.Products (ProductID int NOT NULL PRIMARY KEY, Name nvarchar(50) NOT NULL, Price decimal(10,2) NOT NULL DEFAULT 0, Active bit NOT NULL DEFAULT 1);
INSERT INTO dbo.Products VALUES (1, 'Widget', 2.5, 1), (2, 'Gadget', 10, 1), (3, 'Gizmo', 7.25, 1), (4, 'Doohickey', 1, 0);

CREATE TABLE Sales.Orders (OrderID INTEGER NOT NULL PRIMARY KEY, CustomerID int NOT NULL, OrderDate datetime NOT NULL DEFAULT CURRENT_TIMESTAMP, Status char(1) NOT NULL DEFAULT 'N');
INSERT INTO Sales.Orders VALUES (1, 1, '2024-02-01 10:00:00.000', 'N'), (2, 1, '2024-02-03 11:20:00.000', 'S'), (3, 2, '2024-02-05 16:45:00.000', 'N'),
 (4, 3, '2024-02-07 09:10:00.000', 'C'), (5, 2, '2024-02-09 13:00:00.000', 'N');

CREATE TABLE Sales.OrderLines (OrderID int NOT NULL, LineNumber int NOT NULL, ProductID int NOT NULL, Quantity smallint NOT NULL DEFAULT 1, PRIMARY KEY (OrderID, LineNumber));
INSERT INTO Sales.OrderLines VALUES (1, 1, 1, 2), (1, 2, 2, 1), (2, 1, 3, 5), (3, 1, 1, 1), (3, 2, 2, 2), (3, 3, 4, 10), (4, 1, 3, 1), (5, 1, 2, 3);

CREATE TABLE Sales.Shipments (ShipmentID INTEGER NOT NULL PRIMARY KEY, OrderID int NOT NULL, LineNumber int NOT NULL, ShippedOn datetime);
INSERT INTO Sales.Shipments VALUES (1, 2, 1, '2024-02-04 08:00:00.000'), (2, 3, 1, NULL);
