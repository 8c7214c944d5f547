<?xml version="1.0" encoding="utf-8"?>
<!-- The model as it is serialized, with the generated date first when the Now parameter is given. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8"/>
  <xsl:param name="Now"/>

  <xsl:template match="@*|node()">
    <xsl:copy><xsl:apply-templates select="@*|node()"/></xsl:copy>
  </xsl:template>

  <xsl:template match="/Database">
    <xsl:copy>
      <xsl:apply-templates select="@*"/>
      <xsl:if test="$Now != ''">
        <xsl:text>&#10;  </xsl:text>
        <Generated><xsl:value-of select="$Now"/></Generated>
      </xsl:if>
      <xsl:apply-templates select="node()"/>
    </xsl:copy>
  </xsl:template>
</xsl:stylesheet>
