-- 本地族库（SQLite）
CREATE TABLE BIM_LOGIN (BIM_USER_ID TEXT, BIM_USER_NAME TEXT, BIM_USER_LEVER TEXT, LOGIN_FLAG TEXT);
CREATE TABLE bim_plug_content (web_user_id TEXT, content_id TEXT, content_name TEXT, categories_id TEXT, update_date TEXT,
  content_type TEXT, download TEXT, oftenuse TEXT, content_version_id TEXT, categories_name TEXT, content_attachment_link TEXT,
  categories_all_level_id TEXT, categories_depth TEXT, categories_all_level_name TEXT, content_attachment_type TEXT);
CREATE TABLE bim_content_info (content_id TEXT, content_name TEXT, categories_id TEXT, categories_name TEXT,
  manufacturers_name TEXT, brand_name TEXT, green_building_flg TEXT, content_description TEXT);
CREATE TABLE bim_content_picture (content_id TEXT, content_pic_link TEXT, MAIN_DISPLAY_FLAG TEXT);
CREATE TABLE bim_content_parameter (content_id TEXT, dict_con_param_name TEXT, content_param_data TEXT);
CREATE TABLE bim_categories_info (CATEGORIES_ID TEXT, CATEGORIES_NAME TEXT, CATEGORIES_ENG_NAME TEXT,
  FATHER_CATEGORIES_ID TEXT, CATEGORIES_DEPTH TEXT, ROOT_FATHER_CATE_ID TEXT);
