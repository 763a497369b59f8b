-- A catalogue user (zhang / 123456) with one pending collection row: the door family 1001 of
-- category 63 (门), its rfa file at /tmp/families/门-单扇.rfa.
INSERT INTO bim_web_user VALUES (7, 'zhang', '123456', '1');
INSERT INTO bim_categories VALUES (63, '门', 'Door', 2, 2, 1);
INSERT INTO bim_brand VALUES (1, '示例品牌');
INSERT INTO bim_manufacturers VALUES (7, '示例厂商');
INSERT INTO bim_content VALUES (1001, '门-单扇', 63, 1, 1, '单扇平开门', 1, 3);
INSERT INTO bim_content_version VALUES ('10010001', '门-单扇', 63, NOW(), '1,2,63', '建筑专业族,门', 0);
INSERT INTO BIM_CONTENT_ATTACHMENT_VERSION VALUES ('10010001', 'file:///tmp/families/门-单扇.rfa', 'rfa');
INSERT INTO bim_content_pic VALUES (1001, 'pic/1001.png', 1, 0);
INSERT INTO bim_dict_con_param VALUES (1, '宽度');
INSERT INTO BIM_CONTENT_PARAM VALUES (1001, 1, '900', 0);
INSERT INTO bim_wu_collection (WEB_USER_ID, CONTENT_ID, CONTENT_TYPE, CONTENT_VERSION_ID) VALUES (7, 1001, 1, '10010001');
