<?xml version="1.0" encoding="utf-8"?>
<!-- The page of one table. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:param name="Now"/>
  <xsl:param name="IsDemo" select="'false'"/>
  <!-- Prefix of the links to other objects. -->
  <xsl:variable name="base" select="'database.html'"/>

  <xsl:template name="notes">
    <xsl:if test="$IsDemo = 'true'"><p class="note">Generated using the demo version.</p></xsl:if>
    <xsl:if test="$Now != ''"><p class="note">(Last updated on <xsl:value-of select="$Now"/>)</p></xsl:if>
  </xsl:template>

  <xsl:template name="link">
    <xsl:param name="s"/><xsl:param name="n"/><xsl:param name="t" select="concat($s, '.', $n)"/>
    <a href="{$base}#{$s}.{$n}"><xsl:value-of select="$t"/></a>
  </xsl:template>

  <xsl:template name="rows">
    <xsl:if test="RowCount != ''">
      <i> (<xsl:value-of select="format-number(RowCount, '#,##0')"/> row<xsl:if test="RowCount != 1">s</xsl:if>)</i>
    </xsl:if>
  </xsl:template>

  <xsl:template match="Description"><p class="desc"><xsl:value-of select="."/></p></xsl:template>

  <xsl:template match="Description" mode="row">
    <xsl:param name="span"/>
    <tr class="desc"><td colspan="{$span}"><xsl:value-of select="."/></td></tr>
  </xsl:template>

  <xsl:template match="/">
    <html>
      <head>
        <meta charset="utf-8"/>
        <title><xsl:value-of select="concat(*/Schema, '.', */Name)"/></title>
        <link rel="stylesheet" href="reset.css"/>
        <link rel="stylesheet" href="style.css"/>
      </head>
      <body>
        <xsl:apply-templates select="Table"/>
        <xsl:call-template name="notes"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template name="head">
    <xsl:param name="kind"/>
    <h2 id="{Schema}.{Name}"><xsl:value-of select="concat($kind, ' ', Schema, '.', Name)"/><xsl:call-template name="rows"/></h2>
    <xsl:apply-templates select="Description[. != '']"/>
  </xsl:template>

  <xsl:template match="Table">
    <div class="object">
      <xsl:call-template name="head"><xsl:with-param name="kind" select="'Table'"/></xsl:call-template>
      <table class="grid">
        <tr><th>Keys</th><th>Column</th><th>Data Type</th><th>Identity</th><th>Nullable</th><th>Default</th></tr>
        <xsl:for-each select="Columns/Column">
          <xsl:sort select="Position" data-type="number"/>
          <xsl:variable name="n" select="Name"/>
          <xsl:variable name="k"><xsl:if test="IsPrimaryKey = 'true'">, PK</xsl:if><xsl:if test="../../Indexes/Index[IsPrimaryKey != 'true' and IsUnique = 'true']/Columns/Column/Name = $n">, UK</xsl:if><xsl:if test="../../References/Reference/Columns/ColumnReference/Column = $n">, FK</xsl:if></xsl:variable>
          <tr>
            <td class="key"><xsl:value-of select="substring($k, 3)"/></td>
            <td><xsl:value-of select="Name"/></td>
            <td><xsl:value-of select="DataType"/></td>
            <td class="c"><xsl:if test="IsIdentity = 'true'">X</xsl:if></td>
            <td class="c"><xsl:if test="IsNullable = 'true'">X</xsl:if></td>
            <td class="c"><xsl:value-of select="DefaultValue"/></td>
          </tr>
          <xsl:apply-templates select="Description[. != '']" mode="row"><xsl:with-param name="span" select="6"/></xsl:apply-templates>
        </xsl:for-each>
      </table>
      <xsl:apply-templates select="Indexes[Index]"/>
      <xsl:apply-templates select="References[Reference]"/>
      <xsl:apply-templates select="ReferencedBy[Reference]"/>
      <xsl:apply-templates select="Triggers[Trigger]"/>
      <xsl:apply-templates select="UsedBy[Usage]"/>
    </div>
  </xsl:template>

  <xsl:template match="Indexes">
    <h3>Indexes</h3>
    <ul class="list">
      <xsl:for-each select="Index">
        <xsl:sort select="IsPrimaryKey" order="descending"/><xsl:sort select="IsUnique" order="descending"/><xsl:sort select="IsClustered" order="descending"/>
        <xsl:sort select="IsColumnstore" order="descending"/><xsl:sort select="IsXML" order="descending"/><xsl:sort select="Name"/>
        <xsl:variable name="d">
          <xsl:if test="IsPrimaryKey = 'true'"> (Primary Key)</xsl:if>
          <xsl:if test="IsPrimaryKey != 'true' and IsUnique = 'true'"> (Unique)</xsl:if>
          <xsl:if test="IsClustered = 'true'"> (Clustered)</xsl:if>
          <xsl:if test="IsXML = 'true'"> (XML)</xsl:if>
          <xsl:if test="IsColumnstore = 'true'"> (Columnstore)</xsl:if>
          <xsl:if test="Selectivity &lt; 0.0001"> (&lt; 0.01% Selectivity)</xsl:if>
          <xsl:if test="Selectivity &gt;= 0.0001"> (<xsl:value-of select="format-number(Selectivity, '0.##%')"/> Selectivity)</xsl:if>
        </xsl:variable>
        <li>
          <b><xsl:value-of select="Name"/></b>
          <xsl:if test="$d != ''"><i><xsl:value-of select="$d"/></i></xsl:if>
          <xsl:apply-templates select="Description[. != '']"/>
          <xsl:if test="Columns/Column or IncludedColumns/Column">
            <ul>
              <xsl:for-each select="Columns/Column">
                <xsl:sort select="Position" data-type="number"/>
                <li><xsl:value-of select="Name"/><xsl:if test="IsDescending = 'true'"><i> (Descending)</i></xsl:if></li>
              </xsl:for-each>
              <xsl:for-each select="IncludedColumns/Column">
                <xsl:sort select="."/>
                <li><xsl:value-of select="."/><i> (Included)</i></li>
              </xsl:for-each>
            </ul>
          </xsl:if>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>

  <xsl:template match="References">
    <h3>References</h3>
    <ul class="list">
      <xsl:for-each select="Reference">
        <xsl:sort select="ReferencedSchema"/><xsl:sort select="ReferencedTable"/>
        <xsl:call-template name="reference"><xsl:with-param name="s" select="ReferencedSchema"/><xsl:with-param name="n" select="ReferencedTable"/></xsl:call-template>
      </xsl:for-each>
    </ul>
  </xsl:template>

  <xsl:template match="ReferencedBy">
    <h3>Referenced by</h3>
    <ul class="list">
      <xsl:for-each select="Reference">
        <xsl:sort select="Schema"/><xsl:sort select="Table"/>
        <xsl:call-template name="reference"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="Table"/></xsl:call-template>
      </xsl:for-each>
    </ul>
  </xsl:template>

  <!-- One foreign key: the other table, then its columns paired in the order of the local column names. -->
  <xsl:template name="reference">
    <xsl:param name="s"/><xsl:param name="n"/>
    <xsl:variable name="c"><xsl:for-each select="Columns/ColumnReference"><xsl:sort select="Column"/><xsl:if test="position() &gt; 1">, </xsl:if><xsl:value-of select="Column"/></xsl:for-each></xsl:variable>
    <xsl:variable name="r"><xsl:for-each select="Columns/ColumnReference"><xsl:sort select="Column"/><xsl:if test="position() &gt; 1">, </xsl:if><xsl:value-of select="ReferencedColumn"/></xsl:for-each></xsl:variable>
    <li>
      <xsl:call-template name="link"><xsl:with-param name="s" select="$s"/><xsl:with-param name="n" select="$n"/></xsl:call-template>
      <i> (<xsl:value-of select="$c"/><xsl:if test="$c != $r"> -&gt; <xsl:value-of select="$r"/></xsl:if>)</i>
    </li>
  </xsl:template>

  <xsl:template match="Triggers">
    <h3>Triggers</h3>
    <ul class="list">
      <xsl:for-each select="Trigger">
        <xsl:sort select="Name"/>
        <xsl:variable name="e"><xsl:if test="IsInsert = 'true'">, Insert</xsl:if><xsl:if test="IsUpdate = 'true'">, Update</xsl:if><xsl:if test="IsDelete = 'true'">, Delete</xsl:if></xsl:variable>
        <li id="{../../Schema}.{Name}">
          <b><xsl:value-of select="Name"/></b>
          <i> (<xsl:if test="IsInsteadOf = 'true'">Instead Of</xsl:if><xsl:if test="IsInsteadOf != 'true'">After</xsl:if><xsl:value-of select="concat(' ', substring($e, 3))"/>)</i>
          <xsl:apply-templates select="Description[. != '']"/>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>

  <xsl:template match="UsedBy|Uses">
    <h3><xsl:if test="self::UsedBy">Used by</xsl:if><xsl:if test="self::Uses">Uses</xsl:if></h3>
    <ul class="list">
      <xsl:for-each select="Usage">
        <xsl:sort select="Type"/><xsl:sort select="Schema"/><xsl:sort select="ParentName"/><xsl:sort select="Name"/>
        <li>
          <xsl:value-of select="concat(Type, ' ')"/>
          <xsl:choose>
            <xsl:when test="Type = 'Table' or Type = 'View' or Type = 'Procedure' or Type = 'Function'">
              <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="Name"/></xsl:call-template>
            </xsl:when>
            <xsl:when test="Type = 'Trigger' and $base = ''">
              <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="Name"/><xsl:with-param name="t" select="Name"/></xsl:call-template>
            </xsl:when>
            <xsl:otherwise><b><xsl:value-of select="concat(Schema, '.', Name)"/></b></xsl:otherwise>
          </xsl:choose>
          <xsl:if test="ParentName != ''">
            <xsl:text> on </xsl:text>
            <xsl:call-template name="link"><xsl:with-param name="s" select="Schema"/><xsl:with-param name="n" select="ParentName"/></xsl:call-template>
          </xsl:if>
          <xsl:if test="Columns/Column">
            <ul><xsl:for-each select="Columns/Column"><xsl:sort select="."/><li><xsl:value-of select="."/></li></xsl:for-each></ul>
          </xsl:if>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
