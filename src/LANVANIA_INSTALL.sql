-- Tabla donde el instalador graba el resultado de cada script (Helper.GrabarResultadoDB).
CREATE TABLE DB_SISVAL_ETL.DBO.LANVANIA_INSTALL (
    FECHA datetime NOT NULL,
    INSTALADOR varchar(100) NOT NULL,
    USUARIO varchar(100) NOT NULL,
    RESULTADO varchar(2) NOT NULL,
    DATA_INPUT varchar(1000) NOT NULL
)
GO
